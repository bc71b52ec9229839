/*
 * Runs a wheel-of-fortune minigame on a Rigidbody2D. Setup turns every slice into gold-back, then
 * makes three distinct random slices 2X, one 3X and one 4X, and enters the inspect state, where
 * menu left and right turn the wheel. A bet takes the stake, and FixedUpdate then applies one
 * random impulse and raises drag as the wheel slows. After the wheel has been still for a quarter
 * second, a raycast at RayPos finds the slice under it and pays out by slice id. Once the same
 * timer reaches two seconds, the wheel returns to inspect and backs out of the button menu.
 */
using System.Linq;
using InControl;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TheWheel : MonoBehaviour
{
	public SFCode SFC;
	public Rigidbody2D WheelRB;
	private float InspectSpeed = 1500000f;
	private float BetSum;
	private string State = "inspect";
	public List<int> usedRndNums = new List<int>();
	private RaycastHit2D RayHit;
	public Transform RayPos;
	public LayerMask SliceLayer;
	public TextMeshProUGUI MessageOver;
	public TextMeshProUGUI Message;
	public TextMeshProUGUI Title;
	public TextMeshProUGUI GoldTxt;
	public TextMeshProUGUI AllInBtnTxt;
	public WheelSlice[] Slices;
	public GameObject Btns;
	private float timer;
	private int finalPriceID = -1;
	public GameObject Result;
	public TextMeshProUGUI ResultTxt;
	private WheelSlice finalSlice;
	private AudioSource AS;
	public CollSound2D FlipperCollSound;
	public AudioSource AS_good;
	public AudioSource AS_bad;

	private void Start() => AS = GetComponent<AudioSource>();

	public void Setup()
	{
		gameObject.SetActive(true);
		State = "inspect";
		timer = 0;
		finalPriceID = -1;
		WheelRB.angularDrag = 3f;
		GoldTxt.text = GlobFunc.LocString("Game/Gold") + ": " + SFC.Gold.ToString("0.00");
		AllInBtnTxt.text = GlobFunc.LocString("TheWheel/AllIn") + " (" + SFC.Gold.ToString("0.00") + ")";
		FlipperCollSound.PlayTimeLimit = .4f;
		// RndNum avoids the indices in this list, so resetting it here gives the five special
		// slices five different places; Slices.Length must be at least five or RndNum never
		// returns.
		usedRndNums = new List<int>();
		for (var i = 0; i < Slices.Length; i++)
		{
			Slices[i].SetSlice(1);
			Slices[i].gameObject.SetActive(true);
			Slices[i].transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(.1f, .1f, 1);
		}
		for (var i = 0; i < 3; i++)
		{
			Slices[RndNum(Slices.Length)].SetSlice(2);
		}
		Slices[RndNum(Slices.Length)].SetSlice(3);
		Slices[RndNum(Slices.Length)].SetSlice(4);
		Result.SetActive(false);
		Message.gameObject.SetActive(true);
		Btns.SetActive(true);
	}

	/// <summary>
	/// Draws again until it finds an index not used since Setup, then records that index.
	/// </summary>
	private int RndNum(int length)
	{
		var num = Random.Range(0, length);
		while (usedRndNums.Contains(num))
		{
			num = Random.Range(0, length);
		}
		usedRndNums.Add(num);
		return num;
	}

	private void FixedUpdate()
	{
		if (State == "StartSpin")
		{
			// The impulse is an integer drawn from 2,450,000 to 2,999,999, scaled by the frame
			// time, and it is applied only once because the state changes right away.
			WheelRB.AddTorque((float)Random.Range(2450000, 3000000) * Time.unscaledDeltaTime, ForceMode2D.Impulse);
			State = "Spinning";
			Message.gameObject.SetActive(false);
			Btns.SetActive(false);
			AS.Play();
		}
		if (State == "inspect")
		{
			if (Globals.actions.MenuLeft)
			{
				WheelRB.AddTorque(InspectSpeed * Time.deltaTime);
			}
			if (Globals.actions.MenuRight)
			{
				WheelRB.AddTorque(-InspectSpeed * Time.deltaTime);
			}
		}
		if (State == "Spinning")
		{
			// Volume rises as the wheel slows: (150 − velocity) × 0.002 gives 0.1 at 100 degrees
			// per second and 0.3 at rest.
			AS.volume = (150f - WheelRB.angularVelocity) * 0.002f;
			if (WheelRB.angularVelocity < 10f)
			{
				// Below 10, drag rises from 0.12 to 1, which brings the wheel to the exact stop
				// the zero check below waits for.
				WheelRB.angularDrag = 1f;
			}
			else
			{
				WheelRB.angularDrag = 0.12f;
			}
			// finalPriceID and timer are reset only in Setup, so each round needs Setup before its
			// bet.
			if (finalPriceID == -1)
			{
				if (Mathf.Abs(WheelRB.angularVelocity) == 0f)
				{
					if (timer < 0.25f)
					{
						timer += Time.deltaTime;
						return;
					}
					// A zero-direction raycast returns the slice collider lying at RayPos on
					// SliceLayer.
					RayHit = Physics2D.Raycast(RayPos.position, Vector2.zero, 100f, SliceLayer);
					finalSlice = RayHit.collider.GetComponent<WheelSlice>();
					finalPriceID = finalSlice.id;
                    AS.Stop();
					Result.SetActive(true);
					// Id 0 subtracts the stake in hundredths from Stats[6], and id 1 returns the
					// stake. Ids 2 to 4 return the stake times the multiplier and add the net gain
					// in hundredths to Stats[5]; for example, a stake of 1.5 on 3X returns 4.5 and
					// adds 300.
					if (finalPriceID == 0)
					{
						ResultTxt.text = GlobFunc.LocString("TheWheel/ResultYouLost");
						Globals.Stats[6] -= Mathf.RoundToInt(BetSum * 100);
                        AS_bad.Play();
					}
					if (finalPriceID == 1)
					{
						ResultTxt.text = GlobFunc.LocString("TheWheel/ResultGoldBack");
						SFC.AddGold(BetSum, true);
					}
					if (finalPriceID == 2)
					{
						ResultTxt.text = GlobFunc.LocString("TheWheel/Result2X");
						SFC.AddGold(BetSum * 2, true);
						Globals.Stats[5] += Mathf.RoundToInt(BetSum * 100);
						AS_good.Play();
					}
					if (finalPriceID == 3)
					{
						ResultTxt.text = GlobFunc.LocString("TheWheel/Result3X");
						SFC.AddGold(BetSum * 3, true);
						Globals.Stats[5] += Mathf.RoundToInt(BetSum * 2 * 100);
						AS_good.Play();
					}
					if (finalPriceID == 4)
					{
						ResultTxt.text = GlobFunc.LocString("TheWheel/Result4X");
						SFC.AddGold(BetSum * 4, true);
						Globals.Stats[5] += Mathf.RoundToInt(BetSum * 3 * 100);
						AS_good.Play();
					}
					GoldTxt.text = GlobFunc.LocString("Game/Gold") + ": " + SFC.Gold.ToString("0.00");
					return;
				}
			}
			else
			{
				if (timer < 2f)
				{
					timer += Time.deltaTime;
					return;
				}
				State = "inspect";
				// Back on the buttons' MenuInteract leaves the wheel menu.
				Btns.GetComponent<MenuInteract>().Back();
			}
		}
	}

	private void Update()
	{
	}

	public void BetOne()
	{
		// BetOne needs at least 1 gold; BetAll stakes the whole balance if it is above zero. Both
		// charge the stake through Spin.
		if (SFC.Gold >= 1f)
		{
			BetSum = 1f;
			Spin();
		}
	}

	public void BetAll()
	{
		if (SFC.Gold > 0f)
		{
			BetSum = SFC.Gold;
			Spin();
		}
	}

	public void Spin()
	{
		print("spinning");
		// Velocity is zeroed so the impulse on the next FixedUpdate starts from rest.
		WheelRB.angularVelocity = 0f;
		State = "StartSpin";
		FlipperCollSound.PlayTimeLimit = .1f;
		SFC.AddGold(-BetSum, true);
		SFC.PassTime(5f);
		GoldTxt.text = GlobFunc.LocString("Game/Gold") + ": " + SFC.Gold.ToString("0.00");
	}
}
