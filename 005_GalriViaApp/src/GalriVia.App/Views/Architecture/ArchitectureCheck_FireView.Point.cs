/*
 * Adds a two-integer point struct to the fire-check view, with fields laid out in declared order.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using AxMxDrawXLib;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using GalriVia.App.Controls;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.App.Common;

namespace GalriVia.App.Views.Architecture {
	public partial class ArchitectureCheck_FireView : BaseClass {
		/// <summary>
		/// Sequential layout keeps X before Y in memory, so the struct can be passed to unmanaged
		/// code as a pair of ints.
		/// </summary>
		[StructLayout ( LayoutKind.Sequential )]
		public struct POINT {
			public int X;
			public int Y;
		}
    }
}
