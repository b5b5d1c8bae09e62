using ElviTia;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;

using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;

namespace GalriVia.App.Views.Architecture
{
    public partial class SemanticsStandard
    {
    }
}
