/*
 * Counts a child text up from 0% to a target percentage, fires an Animator trigger, and clears the
 * text after three seconds.
 */
using TMPro;
using UnityEngine;

public class SilText : MonoBehaviour
{
	private Animator AC;
	private float NumTarget;
	private float Timer = 10f;
	private TextMeshProUGUI txt;

	private void Start()
	{
		AC = GetComponent<Animator>();
		txt = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
		txt.text = "";
	}

	private void Update()
	{
		// Timer rests at 10 when idle. Because Lerp clamps t at 1, the number reaches the target
		// after one second and holds until three seconds.
		if (Timer < 5f)
		{
			Timer += 1f * Time.deltaTime;
			if (Timer < 3f)
			{
				txt.text = Mathf.Lerp(0f, NumTarget, Timer).ToString("00") + "%";
			}
			else
			{
				txt.text = "";
				Timer = 10f;
			}
		}
	}

	public void ShowText(float num, string state)
	{
		// Mirroring the text when the grandparent is flipped keeps it readable.
		if (transform.parent.parent.GetComponent<RectTransform>().localScale.x > 0f)
		{
			transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			transform.GetChild(0).GetComponent<RectTransform>().localScale = new Vector3(-1f, 1f, 1f);
		}
		Timer = 0f;
		NumTarget = num;
		AC.SetTrigger(state);
	}
}
