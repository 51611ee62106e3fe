/*
 * Init puts the athlete figure at the start point and clears all four animator flags. Move then
 * slides it sideways to the end point and switches the animator from walking to the gaming pose.
 */
using Syvovan.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StreamingAthlete : MonoBehaviour
{
	public Transform StartPoint;
	public Transform EndPoint;
	public float Speed;

	public void Init()
	{
		transform.position = StartPoint.transform.position;
		GetComponent<Animator>().SetBool("Move", false);
		GetComponent<Animator>().SetBool("Gaming", false);
		GetComponent<Animator>().SetBool("StreamingFail", false);
		GetComponent<Animator>().SetBool("StreamingSuccess", false);
	}

	public void Move()
	{
		StartCoroutine(MoveRoutine());
	}

	private IEnumerator MoveRoutine()
	{
		GetComponent<Animator>().SetBool("Move", true);
		// The walk lasts 1/Speed seconds, so a Speed of 0.5 gives a two-second walk; only x is
		// eased and y keeps its current value.
		yield return UIAnimations.Ease(StartPoint.transform.position.x, EndPoint.transform.position.x, EasingFunction.Ease.Linear, 1f / Speed, x =>
		{
			transform.position = new Vector2(x, transform.position.y);
		});
		GetComponent<Animator>().SetBool("Move", false);
		transform.position = EndPoint.transform.position;
		GetComponent<Animator>().SetBool("Gaming", true);
	}
}
