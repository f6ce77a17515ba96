/*
 * Paint and upgrade numbers; AddToEventParams sets both keys in a given dictionary.
 */
using System.Collections.Generic;

[Serializable]
public class CarConfiguration
{
	public int paint;

	public int upgrades;

	public void AddToEventParams(Dictionary<string, object> eventParams)
	{
		eventParams["paint"] = paint;
		eventParams["upgrades"] = upgrades;
	}
}
