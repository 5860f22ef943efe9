using System.Collections.Generic;

namespace PelnoNor.Utils.InspectorDictionaries
{
	/// <summary>An int to float map the inspector can edit: Values[i] belongs to Keys[i].</summary>
	[System.Serializable]
	public class IntFloatDictionary
	{
		public List<int> Keys = new List<int>();
		public List<float> Values = new List<float>();
	}
}
