/*
 * Decides whether two entities count as the same kind at the same level. Both objects are read as
 * geometry entities and must agree on being solid. Non-solid pairs are compared on their colour,
 * line width and layer lists. Solid pairs are compared by their names. Log lines are written only
 * when openLocalDebug is set.
 */
using System;
using System.Linq;
using ElviTia;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.Common.Relation;
using GalriVia.EngineModel;
using GalriVia.EngineModel.RuleEntity;

namespace GalriVia.Service
{
    public partial class Build
    {
        //同级实体判定函数
        public static bool SemanticOrGeomIsSameProperty(XZObject firstObject, XZObject secondObject, bool openLocalDebug = false)
        {
            XZGeometryEnity geomEntity = firstObject as XZGeometryEnity;
            XZGeometryEnity subGeomEntity = secondObject as XZGeometryEnity;
            
            // A solid entity and a non-solid entity never match, whatever their other properties.
            if ((!subGeomEntity.IsSolidGeometry && geomEntity.IsSolidGeometry) || (subGeomEntity.IsSolidGeometry && !geomEntity.IsSolidGeometry))
            {
                if (openLocalDebug) { ApplicationLogHelper.Englog("×××××××××Don't match the Solid constraint, geomEntity.IsSolidGeometry = " + subGeomEntity.IsSolidGeometry + ", subGeomEntity.IsSolidGeometry = " + geomEntity.IsSolidGeometry); }
                return false;
            }
            else if (!subGeomEntity.IsSolidGeometry && !geomEntity.IsSolidGeometry)
            {
                // weight counts how many of the second entity's three property lists are wholly
                // contained in the first entity's lists; an empty list counts as contained.
                int weight = 0;
                int count = subGeomEntity.ColorIndexList.Count;
                // Each entry in the second list, duplicates included, lowers count once when it is
                // found in the first, so count reaches zero only if every entry is found.
                foreach (string colorIndex in subGeomEntity.ColorIndexList)
                {
                    if (geomEntity.ColorIndexList.Contains(colorIndex))
                    {
                        count -= 1;
                    }
                }
                // Extra colours held only by the first entity do not prevent this match.
                if (count == 0)
                {
                    weight += 1;
                }
                count = subGeomEntity.LineWidthList.Count;
                foreach (string lineWidth in subGeomEntity.LineWidthList)
                {
                    if (geomEntity.LineWidthList.Contains(lineWidth))
                    {
                        count -= 1;
                    }
                }
                if (count == 0)
                {
                    weight += 1;
                }
                count = subGeomEntity.LayerList.Count;
                foreach (string layer in subGeomEntity.LayerList)
                {
                    if (geomEntity.LayerList.Contains(layer))
                    {
                        count -= 1;
                    }
                }
                if (count == 0)
                {
                    weight += 1;
                }
                // Two of three must agree; for example, colours and layers contained but one line
                // width missing gives weight 2, which matches.
                if (weight < 2)
                {
                    if (openLocalDebug) { ApplicationLogHelper.Englog("×××××××××weight < 2 "); }
                    return false;
                }
                if (openLocalDebug) { ApplicationLogHelper.Englog("match weight "); }
                return true;
            }
            else if (subGeomEntity.IsSolidGeometry && geomEntity.IsSolidGeometry)
            {
                //目标实体的Name包含实际参与判断的实体的Value值，或者实际参与判断的实体的name包含目标实体的Name，则可以认为二者属性相同
                if (subGeomEntity.SolidGeometryName.IndexOf(geomEntity.SolidGeometryName, StringComparison.OrdinalIgnoreCase) >= 0 || geomEntity.SolidGeometryName.IndexOf(subGeomEntity.SolidGeometryName, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                	if(openLocalDebug){ ApplicationLogHelper.Englog("match same solid ");}
                    return true;
                }
            }
            // Reached only when both entities are solid and neither name contains the other,
            // ignoring case.
            return false;
        }
    }
}
