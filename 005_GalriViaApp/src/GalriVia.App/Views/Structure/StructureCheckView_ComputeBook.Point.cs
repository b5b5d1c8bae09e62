/*
 * Gives the partial view class one static stopwatch shared by all instances, and a mutable
 * value-type pair of integer X and Y coordinates.
 */
using System.Diagnostics;
using GalriVia.App.Controls;

namespace GalriVia.App.Views.Structure
{
	public partial class StructureCheckView_ComputeBook : BaseClass
	{
		private static Stopwatch watchTime = new Stopwatch();

		public struct POINT
		{
			public int X;

			public int Y;
		}
	}
}
