/*
 * Runs one moving cup in the two-player mode: a player's ball falling in earns that player
 * cupColorID + 1 points, takes the cup's color and adds to a "+ N" tally that holds and then
 * fades. CupsControllerPVP calls CupChange and then ResetCup each time the cup wraps around. It
 * also owns the per-ball color dictionaries that this class reads and updates.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CupScriptPVP : MonoBehaviour {

    public PVPGameController gameController;

    public CupsControllerPVP cupsController;

    public SpriteRenderer cupImage;

    public int cupColorID = 0;

    public Color cupTempColor;

    public float textFadeWait = 0.5f;

    public GameObject scoreCountText;

    public GameObject scoreMultiplierText;

    public int tempCupScore = 0;

    public bool firstBallPass = false;

    public TextMesh scoreCountMesh;

    private bool onlyOnceSound = false;

    // Use this for initialization 
    void Start () { 
        scoreCountText.GetComponent<MeshRenderer>().sortingLayerName = "Default";
        scoreCountText.GetComponent<MeshRenderer>().sortingOrder = 1;

        scoreMultiplierText.GetComponent<MeshRenderer>().sortingLayerName = "Default";
        // The multiplier label draws above the score tally (order 4 over 1) in the same layer.
        scoreMultiplierText.GetComponent<MeshRenderer>().sortingOrder = 4;
    }
	
	// Update is called once per frame 
	void Update () {
        if (firstBallPass)
        {
            ScoreCountText();
        }
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "BallPlayer1")
        {
            gameController.ballDictionary1[collision.gameObject] = 1;
            // Points equal the multiplier shown on the cup: cupColorID 2 gives 3 per ball, so two
            // balls make tempCupScore 6 and the text "+ 6".
            gameController.AddScore(cupColorID + 1);
            tempCupScore += (cupColorID + 1);
            firstBallPass = true;
            // Each hit restarts the one-second hold before the tally begins to fade.
            textFadeWait = 1f;
            scoreCountMesh.text = "+ " + tempCupScore;
            // The indexer needs the ball registered by CupsControllerPVP.Start; the ball is
            // recolored only when its recorded color id differs from this cup's.
            if (cupsController.ballsDictionaryColorSettings1[collision.gameObject] != cupColorID)
            {
                collision.GetComponent<SpriteRenderer>().color = cupTempColor;
                cupsController.ballsDictionaryColorSettings1[collision.gameObject] = cupColorID;
            }
            // The cup sound plays at most once between resets, and only while Sounds is 0.
            if (!onlyOnceSound)
            {
                if (gameController.Sounds == 0)
                {
                    GetComponent<AudioSource>().Play();
                    onlyOnceSound = true;
                }
            }
        }
        else if(collision.tag == "BallPlayer2")
        {
            gameController.ballDictionary2[collision.gameObject] = 1;
            gameController.AddScorePlayer2(cupColorID + 1);
            tempCupScore += (cupColorID + 1);
            firstBallPass = true;
            textFadeWait = 1f;
            scoreCountMesh.text = "+ " + tempCupScore;
            if (cupsController.ballsDictionaryColorSettings2[collision.gameObject] != cupColorID)
            {
                collision.GetComponent<SpriteRenderer>().color = cupTempColor;
                cupsController.ballsDictionaryColorSettings2[collision.gameObject] = cupColorID;
            }
            if (!onlyOnceSound)
            {
                if (gameController.Sounds == 0)
                {
                    GetComponent<AudioSource>().Play();
                    onlyOnceSound = true;
                }
            }
        }
    }

    public void CupChange(Color cupColor, int cupID)
    {
        // An unchanged id leaves the cup untouched, colors included.
        if (cupID != cupColorID) {
            cupImage.color = cupColor;
            cupColorID = cupID;
            cupTempColor = cupColor;
            scoreCountMesh.color = cupColor;
            scoreMultiplierText.GetComponent<TextMesh>().color = cupColor;
            scoreMultiplierText.GetComponent<TextMesh>().text = (cupID + 1) + "X";
            // A 1X cup turns balls yellow instead of its own color.
            if(cupID == 0)
            {
                cupTempColor = new Color(1f, 1f, 0f, 1f);
            }
        }
    }

    void ScoreCountText()
    {
        // Alpha drops by 2 per second, so from the 0.85 set in ResetCup the text is gone in
        // roughly 0.43 s; alpha reading exactly 0 clears firstBallPass and stops the calls from
        // Update.
        if (textFadeWait < 0f)
        {
            Color tempColor = scoreCountMesh.color;
            tempColor.a -= 2f * Time.deltaTime;
            scoreCountMesh.color = tempColor;
            if(scoreCountMesh.color.a == 0f)
            {
                firstBallPass = false;
            }
        }
        else
        {
            textFadeWait -= Time.deltaTime;
        }
    }

    public void ResetCup()
    {
        tempCupScore = 0;
        firstBallPass = false;
        textFadeWait = 0.5f;
        onlyOnceSound = false;
        // Keeps the RGB that CupChange just gave the text and restores alpha 0.85, so a recycled
        // cup's tally shows again.
        scoreCountMesh.color = new Color(scoreCountMesh.color.r, scoreCountMesh.color.g, scoreCountMesh.color.b, 0.85f);
        scoreCountMesh.text = string.Empty;
    }
}
