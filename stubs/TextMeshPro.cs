// Stands in for TextMesh Pro (TMPro), the text renderer: TextMeshProUGUI with its text and SetText.
using System.Globalization;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		public string text { get; set; }

		// Fills {0} with the number; an integral number is written without decimals.
		public void SetText(string format, float number)
		{
			string n = number == (long)number ? ((long)number).ToString(CultureInfo.InvariantCulture) : number.ToString(CultureInfo.InvariantCulture);
			text = format.Replace("{0}", n);
		}
	}
}
