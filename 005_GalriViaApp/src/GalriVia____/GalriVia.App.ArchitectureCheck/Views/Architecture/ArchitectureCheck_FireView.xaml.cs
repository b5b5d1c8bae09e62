using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using AxMxDrawXLib;
using GalriVia.App.ArchLib.Extension;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using GalriVia.App.Controls;
using GalriVia.App.Services;
using GalriVia.Common;
using GalriVia.Common.Helpers;
using GalriVia.Common.PublicEntity;
using GalriVia.EngineControl;
using GalriVia.EngineControl.Models;
using GalriVia.App.Common;
using CScreeen;

namespace GalriVia.App.Views.Architecture {
	public partial class ArchitectureCheck_FireView : BaseClass {
		[StructLayout ( LayoutKind.Sequential )]
		public struct POINT {
			public int X;
			public int Y;
		}
    }
}
