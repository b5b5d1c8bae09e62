/*
 * Keeps the per-semantic lists of replacement lines in semanticNewLineList in step with line edits
 * between two neighbouring SemanticsNew objects. BreakLongLine takes the longer of two lines and
 * removes both lines from their owners' SubObjectList and from semanticNewLineList. It then
 * rebuilds the long line as up to two segments, each joining one of its ends to an end of the
 * short line, and stores them under the owning semantic's handle. UpdateTangentLine reads those
 * stored lines to replace the first or second line with a stored line that meets the other one in
 * at least two points. UpdateTangentLine can only find lines that something, such as
 * BreakLongLine, has already stored in semanticNewLineList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriVia.Common.PublicEntity;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using ElviTia;

namespace GalriVia.App.Views.Architecture
{
    public partial class SemanticsStandard
    {
        /// <summary>
        /// 梁柱图标中两个切割线中的线更新边界切线.
        /// 如果都成功更新了,就返回True,否则返回False.
        /// </summary>
        /// <param name="searchedSemantic"></param>
        /// <param name="nearbySemantic"></param>
        /// <param name="firstLine"></param>
        /// <param name="secondLine"></param>
        public bool UpdateTangentLine(SemanticsNew searchedSemantic, SemanticsNew nearbySemantic, ref XZObject firstLine, ref XZObject secondLine)
        {
            // result stays false unless a ref line is replaced, so false also covers the case
            // where neither semantic has an entry in semanticNewLineList.
            bool result = false;

            // The searched semantic's stored lines take priority; the nearby semantic is consulted
            // only when the searched one has no entry, never both.
            if (semanticNewLineList.ContainsKey(searchedSemantic.handle))
            {
                // 检索到的构件的子构件.
                List<XZObject> searchedSubList = new List<XZObject>();
                if (searchedSemantic.OwnerObject == XZ_EAllObect.组合房间)
                {
                    searchedSubList.AddRange(searchedSemantic.UnusedSubObject);
                }
                else
                {
                    searchedSubList.AddRange(searchedSemantic.UnusedSubObject);
                }

                List<XZLine> searchedNewLines = semanticNewLineList[searchedSemantic.handle];
                List<XZPoint> outPoints = new List<XZPoint>();

                // Membership in UnusedSubObject decides which line is replaced: if firstLine
                // belongs to this semantic it is swapped and secondLine is the fixed reference;
                // otherwise secondLine is swapped, with firstLine as the reference.
                if (searchedSemantic.UnusedSubObject.Contains(firstLine))
                {
                    // A ref parameter cannot be used inside a lambda, so the reference line is
                    // copied to a local before Find captures it.
                    XZObject tempSecondLine = secondLine;
                    outPoints.Clear();
                    // 看看其他构件的子组件里面更新后的线中有没有两个交点有交点的线.
                    XZObject newFirstLine = searchedNewLines.Find(a => ConSet.isLineJXLineRepeatXZ((XZLine)tempSecondLine, a, ref outPoints, (double)Fabric.VerticalMaxDistance));
                    // Find returns the first stored line for which the ConSet test passes, with
                    // Fabric.VerticalMaxDistance as tolerance. outPoints is shared by those calls
                    // and read as they left it. A missing match, or one with fewer than two
                    // points, leaves the ref line unchanged.
                    if (newFirstLine != null && outPoints.Count >= 2)
                    {
                        firstLine = newFirstLine;
                        result = true;
                    }
                }
                else
                {
                    // Same search with the roles swapped, so the stored line must meet firstLine
                    // to replace secondLine.
                    XZObject tempFirstLine = firstLine;
                    outPoints.Clear();
                    XZObject newSecondLine = searchedNewLines.Find(a => ConSet.isLineJXLineRepeatXZ((XZLine)tempFirstLine, a, ref outPoints, (double)Fabric.VerticalMaxDistance));
                    if (newSecondLine != null && outPoints.Count >= 2)
                    {
                        secondLine = newSecondLine;
                        result = true;
                    }
                }
            }
            else if (semanticNewLineList.ContainsKey(nearbySemantic.handle))
            {
                // 检索到的构件的子构件.
                List<XZObject> searchedSubList = new List<XZObject>();
                if (nearbySemantic.OwnerObject == XZ_EAllObect.组合房间)
                {
                    searchedSubList.AddRange(nearbySemantic.UnusedSubObject);
                }
                else
                {
                    searchedSubList.AddRange(nearbySemantic.UnusedSubObject);
                }

                List<XZLine> searchedNewLines = semanticNewLineList[nearbySemantic.handle];
                List<XZPoint> outPoints = new List<XZPoint>();

                // Same rule as the searched branch, applied to the nearby semantic's stored lines.
                if (nearbySemantic.UnusedSubObject.Contains(firstLine))
                {
                    XZObject tempSecondLine = secondLine;
                    outPoints.Clear();
                    // 看看其他构件的子组件里面更新后的线中有没有两个交点有交点的线.
                    XZObject newFirstLine = searchedNewLines.Find(a => ConSet.isLineJXLineRepeatXZ((XZLine)tempSecondLine, a, ref outPoints, (double)Fabric.VerticalMaxDistance));
                    if (newFirstLine != null && outPoints.Count >= 2)
                    {
                        firstLine = newFirstLine;
                        result = true;
                    }
                }
                else
                {
                    XZObject tempFirstLine = firstLine;
                    outPoints.Clear();
                    XZObject newSecondLine = searchedNewLines.Find(a => ConSet.isLineJXLineRepeatXZ((XZLine)tempFirstLine, a, ref outPoints, (double)Fabric.VerticalMaxDistance));
                    if (newSecondLine != null && outPoints.Count >= 2)
                    {
                        secondLine = newSecondLine;
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 打断长线.
        /// </summary>
        /// <param name="searchedSemantic"></param>
        /// <param name="nearbySemantic"></param>
        /// <param name="firstLine"></param>
        /// <param name="secondLine"></param>
        /// <param name="newLinesList"></param>
        /// <param name="removeLongLine"></param>
        public void BreakLongLine(SemanticsNew searchedSemantic, SemanticsNew nearbySemantic, XZObject firstLine, XZObject secondLine, List<XZLine> newLinesList, bool removeLongLine = false)
        {
            XZObject longLine = null;
            XZObject shortLine = null;
            // On equal GetLength2 values firstLine is treated as the long line.
            if (firstLine.GetLength2() >= secondLine.GetLength2())
            {
                longLine = firstLine;
                shortLine = secondLine;
            }
            else
            {
                longLine = secondLine;
                shortLine = firstLine;
            }

            XZ_GeometryEnity parentComponent = null;
            XZ_GeometryEnity needChangeComponent = null;
            string handle = null;

            List<XZObject> subList = new List<XZObject>();
            // For a 组合房间 owner the lines sit one level down, in the SubObjectList of its first
            // sub-object, so that list is the one searched; First() throws if SubObjectList is
            // empty.
            if (searchedSemantic.OwnerObject == XZ_EAllObect.组合房间)
            {
                subList.AddRange(((XZ_GeometryEnity)searchedSemantic.SubObjectList.First()).SubObjectList);
            }
            else
            {
                subList.AddRange(searchedSemantic.SubObjectList);
            }

            // The semantic holding the long line becomes parentComponent, which receives the new
            // segments, and its handle keys them in semanticNewLineList. The other semantic
            // becomes needChangeComponent, which loses the short line.
            if (subList.Contains(longLine))
            {
                if (searchedSemantic.OwnerObject == XZ_EAllObect.组合房间)
                {
                    parentComponent = (XZ_GeometryEnity)searchedSemantic.SubObjectList.First();
                }
                else
                {
                    parentComponent = searchedSemantic;
                }
                // 要修改的semanticNewLineList存储的存储区的key值.
                handle = searchedSemantic.handle;

                if (nearbySemantic.OwnerObject == XZ_EAllObect.组合房间)
                {
                    needChangeComponent = (XZ_GeometryEnity)nearbySemantic.SubObjectList.First();
                }
                else
                {
                    needChangeComponent = nearbySemantic;
                }
            }
            else
            {
                if (nearbySemantic.OwnerObject == XZ_EAllObect.组合房间)
                {
                    parentComponent = (XZ_GeometryEnity)nearbySemantic.SubObjectList.First();
                }
                else
                {
                    parentComponent = nearbySemantic;
                }
                handle = nearbySemantic.handle;

                if (searchedSemantic.OwnerObject == XZ_EAllObect.组合房间)
                {
                    needChangeComponent = (XZ_GeometryEnity)searchedSemantic.SubObjectList.First();
                }
                else
                {
                    needChangeComponent = searchedSemantic;
                }
            }

            // 先移除需要删除短线.
            needChangeComponent.SubObjectList.RemoveAll(a => a.handle == shortLine.handle);
            // Removal matches by handle, so every entry carrying that handle is dropped, not only
            // the same object.
            parentComponent.SubObjectList.RemoveAll(a => a.handle == longLine.handle);

            // The stored replacement lists are cleaned as well, so UpdateTangentLine cannot later
            // pick either removed line.
            if (semanticNewLineList.ContainsKey(needChangeComponent.handle) && semanticNewLineList[needChangeComponent.handle].Contains(shortLine))
            {
                semanticNewLineList[needChangeComponent.handle].Remove((XZLine)shortLine);
            }

            if (semanticNewLineList.ContainsKey(parentComponent.handle) && semanticNewLineList[parentComponent.handle].Contains(longLine))
            {
                semanticNewLineList[parentComponent.handle].Remove((XZLine)longLine);
            }

            // 修改长线形成两个端点到短线最近的线.
            if (removeLongLine)
            {
                // With removeLongLine set, the drawing entity found by the long line's handle
                // through axMxDrawX1 is erased too; a null lookup is skipped.
                MxDrawEntity longLineEntity = (MxDrawEntity)GalriVia.Common.Fabric.axMxDrawX1.HandleToObject(longLine.handle);
                if (longLineEntity != null)
                {
                    longLineEntity.Erase();
                }
            }
            XZLine lineOne = new XZLine();
            XZLine lineTwo = new XZLine();
            // Each long-line end is paired with the nearer short-line end. Example: long
            // (0,0)-(10,0), short Min (8,0), Max (2,0). The distance 8 is not ≤ 2, so the else
            // branch gives lineOne (0,0)-(2,0) and lineTwo (10,0)-(8,0).
            if (longLine.MinPoint.DistanceTo(shortLine.MinPoint) <= longLine.MinPoint.DistanceTo(shortLine.MaxPoint))
            {
                lineOne.MinPoint = longLine.MinPoint;
                lineOne.MaxPoint = shortLine.MinPoint;

                lineTwo.MinPoint = longLine.MaxPoint;
                lineTwo.MaxPoint = shortLine.MaxPoint;
            }
            else
            {
                lineOne.MinPoint = longLine.MinPoint;
                lineOne.MaxPoint = shortLine.MaxPoint;

                lineTwo.MinPoint = longLine.MaxPoint;
                lineTwo.MaxPoint = shortLine.MinPoint;
            }

            int index = parentComponent.SubObjectList.FindIndex(a => a.handle == longLine.handle);
            // A segment is kept only if its GetLength2 exceeds Fabric.CompareMaxLength, so the
            // break can yield zero, one or two lines.
            if (lineOne.GetLength2() > Fabric.CompareMaxLength)
            {
                // In debug mode each kept segment is drawn and takes the drawn entity's handle;
                // otherwise its handle is whatever a new XZLine starts with.
                if (Fabric.DebugStatus)
                {
                    long ObjectId = ConSet.DrawLineDebug(lineOne.MinPoint, lineOne.MaxPoint);
                    MxDrawEntity mxDrawEntity = (MxDrawEntity)Fabric.axMxDrawX1.ObjectIdToObject(ObjectId);
                    lineOne.handle = mxDrawEntity.handle;
                }

                parentComponent.SubObjectList.Insert(index + 1, lineOne);

                newLinesList.Add(lineOne);
            }

            if (lineTwo.GetLength2() > Fabric.CompareMaxLength)
            {
                if (Fabric.DebugStatus)
                {
                    long ObjectId = ConSet.DrawLineDebug(lineTwo.MinPoint, lineTwo.MaxPoint);
                    MxDrawEntity mxDrawEntity = (MxDrawEntity)Fabric.axMxDrawX1.ObjectIdToObject(ObjectId);
                    lineTwo.handle = mxDrawEntity.handle;
                }

                // When lineOne was kept, lineTwo goes directly after it; otherwise lineTwo takes
                // the slot lineOne would have used.
                if (parentComponent.SubObjectList.Contains(lineOne))
                {
                    parentComponent.SubObjectList.Insert(index + 2, lineTwo);
                } 
                else
                {
                    parentComponent.SubObjectList.Insert(index + 1, lineTwo);
                }

                newLinesList.Add(lineTwo);
            }

            // Every line in newLinesList, including any the caller already put there, is appended
            // under handle. That is the semantic's own handle, not parentComponent's handle for a
            // 组合房间 owner, and the list is created on first use.
            foreach (XZLine line in newLinesList)
            {
                if (semanticNewLineList.ContainsKey(handle))
                {
                    semanticNewLineList[handle].Add(line);
                }
                else
                {
                    List<XZLine> newLines = new List<XZLine>();
                    newLines.Add(line);
                    semanticNewLineList.Add(handle, newLines);
                }
            }
        }
    }
}
