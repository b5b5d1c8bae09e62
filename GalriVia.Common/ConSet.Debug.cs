/*
 * Debug drawing onto a CAD control. Every entry point resolves its control through Target, falling
 * back to the shared Fabric.axMxDrawX1, and does nothing if both are null.
 * DebugMakeAllElementColorGray greys the whole drawing so that results drawn afterwards stand out.
 * The line and outline helpers restore the control's line width or colour when they finish, so
 * later drawing is unaffected.
 */
using System.Collections.Generic;
using System.Linq;
using AxMxDrawXLib;
using ElviTia;
using GalriVia.Common.PublicEntity;
using static GalriVia.Common.EnumRelation;

namespace GalriVia.Common
{
    /// <summary>
    /// 调试绘制：把引擎的中间结果画到 CAD 控件上（未指定控件时画到 Fabric.axMxDrawX1）
    /// </summary>
    public static partial class ConSet
    {
        /// <summary>灰色的 CAD 颜色索引</summary>
        private const short GrayColorIndex = 8;

        private static AxMxDrawX Target(AxMxDrawX axMxDrawX)
        {
            return axMxDrawX ?? Fabric.axMxDrawX1;
        }

        /// <summary>画一条线，可在中点标注句柄等文字，lineWidth 为线宽</summary>
        public static long DrawLineDebug(XZPoint start, XZPoint end, AxMxDrawX axMxDrawX = null, string handle = "",
            string text1 = "", string text2 = "", string text3 = "", double lineWidth = 0)
        {
            AxMxDrawX ax = Target(axMxDrawX);
            if (ax == null || start == null || end == null)
                return 0;
            // The line width is swapped only for this polyline and then restored, so the control's
            // own setting is unchanged for later drawing.
            double oldWidth = ax.LineWidth;
            ax.LineWidth = lineWidth;
            ax.PathMoveTo(start.x, start.y);
            ax.PathLineTo(end.x, end.y);
            long id = ax.DrawPathToPolyline();
            ax.LineWidth = oldWidth;

            // Empty parts are dropped: handle "12" with only text2 "A" gives the label "12 A".
            string label = string.Join(" ", new[] { handle, text1, text2, text3 }.Where(s => !string.IsNullOrEmpty(s)));
            if (label.Length > 0)
            {
                // Atan2 yields radians; the label is turned to the line's direction in degrees, so
                // (0,0)-(10,10) gives 45.
                double angle = System.Math.Atan2(end.y - start.y, end.x - start.x) * 180 / System.Math.PI;
                ax.DrawText((start.x + end.x) / 2, (start.y + end.y) / 2, label, 100, angle, 1, 2);
            }
            return id;
        }

        /// <summary>画出点列围成的多边形（closed 为真时首尾相连）</summary>
        public static void DrawPLArea(List<XZPoint> points, bool closed = true, AxMxDrawX axMxDrawX = null)
        {
            AxMxDrawX ax = Target(axMxDrawX);
            // Fewer than two points cannot form a path, so nothing is drawn.
            if (ax == null || points == null || points.Count < 2)
                return;
            ax.PathMoveTo(points[0].x, points[0].y);
            for (int i = 1; i < points.Count; i++)
                ax.PathLineTo(points[i].x, points[i].y);
            if (closed)
                ax.PathMakeClosed();
            ax.DrawPathToPolyline();
        }

        /// <summary>把控件上所有图元改成灰色，便于突出随后画出的调试结果</summary>
        public static void DebugMakeAllElementColorGray(AxMxDrawX axMxDrawX = null)
        {
            AxMxDrawX ax = Target(axMxDrawX);
            if (ax == null)
                return;
            ax.MakeCurrentOcx();
            MxDrawSelectionSet selection = new MxDrawSelectionSet();
            selection.Select2(MCAD_McSelect.mcSelectionSetAll, null, null);
            for (int i = 0; i < selection.Count; i++)
                selection.Item(i).colorIndex = (MCAD_COLOR)GrayColorIndex;
        }

        /// <summary>
        /// 画出语义（或几何）对象的轮廓：归属类型在 colorTypes 中的按类型着色，其余画成灰色
        /// </summary>
        public static void DebugShowSemanticOrGeometry(List<XZObject> objects, AxMxDrawX axMxDrawX, List<XZ_EAllObect> colorTypes)
        {
            AxMxDrawX ax = Target(axMxDrawX);
            if (ax == null || objects == null)
                return;
            short oldColor = ax.DrawCADColorIndex;
            foreach (XZObject obj in objects)
            {
                List<XZPoint> points = obj.Points;
                if (points == null || points.Count < 2)
                    continue;
                XZSemantic semantic = obj as XZSemantic;
                // A non-semantic object, a null colorTypes list or a type missing from that list
                // gives -1, and the object is drawn grey.
                int typeIndex = semantic == null || colorTypes == null ? -1 : colorTypes.IndexOf(semantic.OwnerObject);
                // Colours cycle through indices 1 to 6 by list position, so position 7 gives 2.
                ax.DrawCADColorIndex = typeIndex < 0 ? GrayColorIndex : (short)(1 + typeIndex % 6);
                DrawPLArea(points, true, ax);
                // Only coloured semantic objects get their handle written at the centroid.
                if (semantic != null && typeIndex >= 0 && semantic.Centroid != null)
                    ax.DrawText(semantic.Centroid.x, semantic.Centroid.y, semantic.handle ?? "", 100, 0, 1, 2);
            }
            ax.DrawCADColorIndex = oldColor;
        }
    }
}
