/*
 * Data holder for one chart line: a Xamarin.Forms colour plus its ChartPoint list.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Elverex.AnyMap
{
	public class ChartLine
	{
		public Color Color { get; set; }
		/// <summary>
		/// Not initialised here, so it stays null until assigned.
		/// </summary>
		public List<ChartPoint> Points { get; set; }
	}
}
