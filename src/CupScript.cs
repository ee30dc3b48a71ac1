/*
 * Scores each ball that enters this cup, recolors the ball to the cup's color, and shows a running
 * total above the cup that fades out. Points go through ClassicGameController. CupsController
 * calls CupChange and then ResetCup each time the cup wraps to the other side.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CupScript : MonoBehaviour
{
	public ClassicGameController gameController;

	public CupsController cupsController;

	public SpriteRenderer cupImage;

	public int cupColorID;

	public Color cupTempColor;

	public GameObject scoreCountText;

	public GameObject scoreMultiplierText;

	/// <summary>
	/// Points this cup has collected since its last reset, shown as "+ N".
	/// </summary>
	public int tempCupScore;

	public bool firstBallPass;

	public float textFadeWait = 0.5f;

	public TextMesh scoreCountMesh;

	private bool onlyOnceSound;

	private void Start()
	{
		// Sorting order 4 for the multiplier label draws it above the score total at 1.
		scoreCountText.GetComponent<MeshRenderer>().sortingLayerName = "Default";
		scoreCountText.GetComponent<MeshRenderer>().sortingOrder = 1;
		scoreMultiplierText.GetComponent<MeshRenderer>().sortingLayerName = "Default";
		scoreMultiplierText.GetComponent<MeshRenderer>().sortingOrder = 4;
	}

	private void Update()
	{
		if (firstBallPass)
		{
			ScoreCountText();
		}
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Ball")
		{
			// State 1 marks the ball as caught, so its next two entries into the controller's
			// trigger return it to the top instead of counting it lost.
			gameController.ballDictionary[collision.gameObject] = 1;
			// The multiplier advances before points are added, so the 20th catch already scores at
			// the raised multiplier. Points are (cupColorID + 1) times the multiplier, for example
			// color 2 at X3 gives 9.
			gameController.CheckForScoreMultiplier();
			gameController.AddScore((cupColorID + 1) * gameController.scoreMultiplier);
			tempCupScore += (cupColorID + 1) * gameController.scoreMultiplier;
			firstBallPass = true;
			// Every catch restarts a one-second hold before the total begins to fade.
			textFadeWait = 1f;
			scoreCountMesh.text = "+ " + tempCupScore;
			// Only a ball whose recorded color differs is repainted, and CupsController's map is
			// updated to match.
			if (cupsController.ballsDictionaryColorSettings[collision.gameObject] != cupColorID)
			{
				collision.GetComponent<SpriteRenderer>().color = cupTempColor;
				cupsController.ballsDictionaryColorSettings[collision.gameObject] = cupColorID;
			}
			// The catch sound plays once per pass of the cup until ResetCup clears onlyOnceSound.
			if (!onlyOnceSound && gameController.Sounds == 0)
			{
				GetComponent<AudioSource>().Play();
				onlyOnceSound = true;
			}
		}
	}

	public void CupChange(Color cupColor, int cupID)
	{
		if (cupID != cupColorID)
		{
			cupImage.color = cupColor;
			cupColorID = cupID;
			cupTempColor = cupColor;
			scoreCountMesh.color = cupColor;
			scoreMultiplierText.GetComponent<TextMesh>().color = cupColor;
			// The label shows the cup's point value, for example ID 2 shows "3X".
			scoreMultiplierText.GetComponent<TextMesh>().text = cupID + 1 + "X";
			if (cupID == 0)
			{
				// Color 0 cups paint balls yellow instead of the cup's own color.
				cupTempColor = new Color(1f, 1f, 0f, 1f);
			}
		}
	}

	private void ScoreCountText()
	{
		if (textFadeWait < 0f)
		{
			Color color = scoreCountMesh.color;
			// After the hold ends, alpha drops by 2 per second.
			color.a -= 2f * Time.deltaTime;
			scoreCountMesh.color = color;
			if (scoreCountMesh.color.a == 0f)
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
		// Restores the total's opacity to 0.85 after fading, keeping its color.
		scoreCountMesh.color = new Color(scoreCountMesh.color.r, scoreCountMesh.color.g, scoreCountMesh.color.b, 0.85f);
		scoreCountMesh.text = string.Empty;
	}
}
