/*
 * Merges a chain of four-point outlines into a single four-point outline, adding one point list to
 * pointsList per call. The first entry in foundSubList seeds the corners (St, T, Ed, N) and a base
 * line. Each later entry's line at index 4 then decides whether St and N jump to that entry's
 * corners, or slide onto that line.
 */
using System.Collections.Generic;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;

namespace GalriVia.Service
{
    public partial class Build
    {
        /// <summary>
        /// 结合文字长度 得到计算后的偏移坐标
        /// </summary>
        public static void GetTextGroupPaths(List<XZObject> foundSubList, ref List<List<XZPoint>> pointsList)
        {
            // foundSubList must not be empty. Each entry must be an XZGeometryEnity with at least
            // four Points, or the casts and indexing throw.
            XZGeometryEnity found = (XZGeometryEnity)foundSubList[0];
            XZPoint pointSt = new XZPoint(found.Points[0].x, found.Points[0].y);
            XZPoint pointT = new XZPoint(found.Points[1].x, found.Points[1].y);
            XZPoint pointEd = new XZPoint(found.Points[2].x, found.Points[2].y);
            XZPoint pointN = new XZPoint(found.Points[3].x, found.Points[3].y);
            // The seed entry's SubObjectList[2] must be an XZLine. With only one entry, the loop
            // is skipped and its four corners are returned unchanged.
            XZLine baseLine = new XZLine(((XZLine)found.SubObjectList[2]).StartPoint, ((XZLine)found.SubObjectList[2]).EndPoint);
            for (int i = 1; i < foundSubList.Count; i++)
            {
                XZGeometryEnity group = (XZGeometryEnity)foundSubList[i];
                // Each later entry must have an XZLine at SubObjectList[4]. The St and N tests
                // below are made against this line.
                XZLine secLine = new XZLine(((XZLine)group.SubObjectList[4]).StartPoint, ((XZLine)group.SubObjectList[4]).EndPoint);
                XZPoint pointStS = new XZPoint(group.Points[0].x, group.Points[0].y);
                XZPoint pointTS = new XZPoint(group.Points[1].x, group.Points[1].y);
                XZPoint pointEdS = new XZPoint(group.Points[2].x, group.Points[2].y);
                XZPoint pointNS = new XZPoint(group.Points[3].x, group.Points[3].y);

                XZPoint tempPoint = new XZPoint();
                double tempx;
                double tempy;
                // Foot of the perpendicular from the current St onto secLine.
                ConSet.CalPfoot(pointSt.x, pointSt.y, secLine.StartPoint.x, secLine.StartPoint.y, secLine.EndPoint.x, secLine.EndPoint.y, out tempx, out tempy);
                tempPoint.x = tempx; tempPoint.y = tempy;
                // If the foot lies on secLine within 0.1, the outline moves on to this entry. St
                // takes the entry's start corner, and T is re-dropped from the entry's T corner
                // onto the current baseLine.
                if (ConSet.IsPtInLineNewXZ(tempPoint, secLine.StartPoint, secLine.EndPoint, 0.1))
                {
                    pointSt = pointStS;
                    ////取与baseLine垂直点
                    ConSet.CalPfoot(pointTS.x, pointTS.y, baseLine.StartPoint.x, baseLine.StartPoint.y, baseLine.EndPoint.x, baseLine.EndPoint.y, out tempx, out tempy);
                    pointT.x = tempx; pointT.y = tempy;
                }
                else
                {
                    // If the foot is off the segment, St stays with the current outline but is
                    // pulled onto secLine's line.
                    pointSt.x = tempx; pointSt.y = tempy;
                }

                // Same test for the N side. On a match, Ed is re-dropped onto baseLine from the
                // entry's Ed corner.
                ConSet.CalPfoot(pointN.x, pointN.y, secLine.StartPoint.x, secLine.StartPoint.y, secLine.EndPoint.x, secLine.EndPoint.y, out tempx, out tempy);
                tempPoint.x = tempx; tempPoint.y = tempy;
                if (ConSet.IsPtInLineNewXZ(tempPoint, secLine.StartPoint, secLine.EndPoint, 0.1))
                {
                    pointN = pointNS;
                    ConSet.CalPfoot(pointEdS.x, pointEdS.y, baseLine.StartPoint.x, baseLine.StartPoint.y, baseLine.EndPoint.x, baseLine.EndPoint.y, out tempx, out tempy);
                    pointEd.x = tempx; pointEd.y = tempy;
                }
                else
                {
                    pointN.x = tempx; pointN.y = tempy;
                }

                // The next entry's projections of T and Ed use this updated T–Ed base line, so the
                // order of entries matters.
                baseLine.StartPoint = pointT;
                baseLine.EndPoint = pointEd;
            }
            // The final St, T, Ed and N are added in that order.
            List<XZPoint> tempList = new List<XZPoint>();
            tempList.Add(pointSt);
            tempList.Add(pointT);
            tempList.Add(pointEd);
            tempList.Add(pointN);
            pointsList.Add(tempList);
        }
    }
}
