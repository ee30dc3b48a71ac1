/*
 * Moves the three cups sideways at a shared speed. When a cup reaches this object's trigger, it
 * gets a random color from the unlocked range and moves to the far side. ClassicGameController
 * raises both the speed and the range through ChangeSpeed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class CupsController : MonoBehaviour
{
	public GameObject[] cups;

	public GameObject[] balls;

	public Rigidbody2D[] cup;

	public ObscuredFloat cupSpeed = 0f;

	public ObscuredInt cupDirection = -1;

	public Color[] colorID;

	/// <summary>
	/// Last color each ball was painted, kept in step by CupScript; every ball starts at 0.
	/// </summary>
	public Dictionary<GameObject, int> ballsDictionaryColorSettings = new Dictionary<GameObject, int>();

	/// <summary>
	/// Upper bound (exclusive) for random cup color IDs; at 1 every cup gets color 0.
	/// </summary>
	private ObscuredInt randomColorExpander = 1;

	private void Start()
	{
		foreach (GameObject ball in balls)
		{
			ballsDictionaryColorSettings.Add(ball, 0);
		}
	}

	private void FixedUpdate()
	{
		// Velocity is set every physics step, so speed changes take effect at once; with direction
		// -1 the cups move toward negative x.
		cup[0].velocity = new Vector2(cupSpeed * cupDirection, 0f);
		cup[1].velocity = new Vector2(cupSpeed * cupDirection, 0f);
		cup[2].velocity = new Vector2(cupSpeed * cupDirection, 0f);
	}

	public void ChangeSpeed(ObscuredFloat speed, ObscuredInt randomColor)
	{
		// Both values are added to the current ones, so repeated calls build up.
		cupSpeed += speed;
		randomColorExpander += randomColor;
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Cup")
		{
			CupScript cup = collision.GetComponent<CupScript>();
			// Random.Range with ints excludes the upper bound, so an expander of 3 gives IDs 0 to
			// 2.
			int cupID = Random.Range(0, randomColorExpander);
			cup.CupChange(colorID[cupID], cupID);
			cup.ResetCup();
			// x = 6 * -cupDirection puts the cup at x = 6 for direction -1, the side opposite to
			// where it is heading.
			collision.gameObject.transform.position = new Vector3(6 * -cupDirection, -2f, 0f);
		}
	}
}
