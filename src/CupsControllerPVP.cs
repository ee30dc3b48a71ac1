/*
 * Moves the six cups of the two-player mode sideways and, when a cup reaches this object's
 * trigger, gives it a random multiplier color and teleports it to the start of its row. Every ball
 * is first registered with color id 0 in the per-player dictionaries that CupScriptPVP reads and
 * updates.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine; 

public class CupsControllerPVP : MonoBehaviour {

    public ObscuredFloat cupSpeed = 0;

    public ObscuredInt cupDirection = -1;

    public GameObject[] cups;

    public GameObject[] balls1;

    public GameObject[] balls2;

    public Rigidbody2D[] cup;

    public Dictionary<GameObject, int> ballsDictionaryColorSettings1 = new Dictionary<GameObject, int>();

    public Dictionary<GameObject, int> ballsDictionaryColorSettings2 = new Dictionary<GameObject, int>();

    public Color[] colorID;

    private ObscuredInt randomColorExpander = 1;

    private bool cupPlayer1;

    private bool cupPlayer2;

    private int randomInt;


    void Start()
    {
        foreach (GameObject ball in balls1)
        {
            ballsDictionaryColorSettings1.Add(ball, 0);
        }
        foreach (GameObject ball in balls2)
        {
            ballsDictionaryColorSettings2.Add(ball, 0);
        }
    }

    void FixedUpdate () {
        cup[0].velocity = new Vector2(cupSpeed * cupDirection, 0f); 
        cup[1].velocity = new Vector2(cupSpeed * cupDirection, 0f);
        cup[2].velocity = new Vector2(cupSpeed * cupDirection, 0f);
        // Only the first three cups follow cupDirection: with cupSpeed 2 and cupDirection -1, cups
        // 0–2 move at -2 and cups 3–5 at +2.
        cup[3].velocity = new Vector2(cupSpeed, 0f);
        cup[4].velocity = new Vector2(cupSpeed, 0f);
        cup[5].velocity = new Vector2(cupSpeed, 0f);
    }

    public void ChangeSpeed(ObscuredFloat speed, ObscuredInt randomColor)
    {
        cupSpeed += speed;
        // Random.Range with ints excludes the upper bound, so an expander of 1 always yields 0 and
        // 3 yields 0 to 2; colorID needs at least that many entries.
        randomColorExpander += randomColor;
    }

    void OnTriggerEnter2D(Collider2D collision) 
    {  
        if (collision.tag == "CupPlayer1")
        {
            CupScriptPVP cup = collision.GetComponent<CupScriptPVP>();
            // The first cup to arrive from either row draws a color and sets its flag; the next
            // cup from the other row reuses that color and clears both flags, pairing cups across
            // rows. A further cup from the same row in between reuses the color without a new
            // draw.
            if (!cupPlayer1 && !cupPlayer2)
            {
                randomInt = Random.Range(0, randomColorExpander);
                cupPlayer1 = true;
            }
            else if (cupPlayer2 && !cupPlayer1)
            {
                cupPlayer1 = false;
                cupPlayer2 = false;
            }
            // CupChange must come before ResetCup, which keeps the new text color but resets its
            // alpha.
            cup.CupChange(colorID[randomInt], randomInt);
            cup.ResetCup();
            // With cupDirection -1 this puts the cup at (6, -3.26); CupPlayer2 cups go to (-6,
            // 3.26).
            collision.gameObject.transform.position = new Vector3(6 * -cupDirection, -3.26f, 0f);
        }
        if (collision.tag == "CupPlayer2")
        {
            CupScriptPVP cup = collision.GetComponent<CupScriptPVP>();
            if (!cupPlayer1 && !cupPlayer2)
            {
                randomInt = Random.Range(0, randomColorExpander);
                cupPlayer2 = true;
            }
            else if (cupPlayer1 && !cupPlayer2)
            {
                cupPlayer1 = false;
                cupPlayer2 = false;
            }
            cup.CupChange(colorID[randomInt], randomInt);
            cup.ResetCup();
            collision.gameObject.transform.position = new Vector3(-6 * -cupDirection, 3.26f, 0f);
        }
    }
}
