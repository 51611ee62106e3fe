/*
 * Fills a localized donation label with a random viewer nickname and the donated gold amount as
 * build parameters.
 */
using System.Collections.Generic;
using UnityEngine;

public class StreamingDonation : MonoBehaviour
{
	public StreamingConfig Config;
    
	public void Init(int gold)
	{
		I18nLabel label = GetComponent<I18nLabel>();
		label.SetBuildParam(new Dictionary<string, string>()
		{
			{"name", Config.RandomNick },
			{"value", $"{gold}" },
		});
	}
}
