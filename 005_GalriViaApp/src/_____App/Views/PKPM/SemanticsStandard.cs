using ElviTia;
using GalriVia.App.Common;
using GalriVia.App.IBLL;
using GalriVia.App.Model;
using GalriVia.App.Service;
using GalriVia.Common;
using GalriVia.Common.EnumRelation;

using GalriVia.Common.RealEntity;
using GalriVia.Common.Relation;
using GalriVia.Model.Common;

namespace GalriVia.App.Views.Architecture
{
    public partial class SemanticsStandard
    {
    }
}
