// STAND-IN for the MxDraw CAD control (the ActiveX control AxMxDrawXLib.AxMxDrawX), a CAD system that is
// not rebuilt. This file holds the control as a plain Windows Forms control over an in-memory drawing
// (MxDrawDatabaseClass): the Draw* calls add entities with the current drawing settings and return their
// ids, and its events. It opens and saves no DWG files (nor block files: InsertBlock defines no block, so
// DrawBlockReference finds none), paints nothing, and keeps no undo history (Cal "Mx_UndoMark" marks nothing).
// Its view and user-interface settings are kept as set, its system variables not. Cal/CallEx run the
// control functions that callers use and refuse any other (NotSupportedException).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElviTia;

namespace AxMxDrawXLib
{
    public class AxMxDrawX : Control
    {
        readonly MxDrawDatabaseClass database = new MxDrawDatabaseClass();
        readonly List<MxDrawPoint> path = new List<MxDrawPoint>();
        bool pathClosed;

        public AxMxDrawX()
        {
            if (MxDrawDatabaseClass.Current == null) MxDrawDatabaseClass.Current = database;
        }

        public event _DMxDrawXEvents_ImplementCommandEventEventHandler ImplementCommandEvent;
        // Raised by user input and by opening a DWG file, which the stand-in has none of.
#pragma warning disable CS0067
        public event _DMxDrawXEvents_SelectModifiedEventHandler SelectModified;
        public event _DMxDrawXEvents_MouseEventEventHandler MouseEvent;
        public event EventHandler OpenFileComplete;
#pragma warning restore CS0067

        // Settings that the Draw* calls give the entities they add.
        public short DrawCADColorIndex { get; set; } = (short)MCAD_COLOR.mcByLayer;
        /// <summary>绘制颜色（RGB）</summary>
        public System.Drawing.Color DrawColor { get; set; } = System.Drawing.Color.White;
        public double LineWidth { get; set; }
        public string LineType { get; set; } = "ByLayer";
        public string LayerName { get; set; } = "0";
        public string TextStyle { get; set; } = "Standard";

        // View and user-interface settings: the stand-in shows nothing, it keeps them (not the system variables).
        public string Iniset { get; set; } = "";
        public bool IsFirstRunPan { get; set; } = true;
        public bool EnableUndo { get; set; }
        public bool DynToolTip { get; set; }
        public bool EditGripPoint { get; set; } = true;
        public bool EnableDeleteKey { get; set; } = true;
        public bool ShowCommandWindow { get; set; } = true;
        public bool ShowMenuBar { get; set; } = true;
        public bool ShowModelBar { get; set; } = true;
        public bool ShowPropertyWindow { get; set; } = true;
        public bool ShowStatusBar { get; set; } = true;
        public bool ShowToolBars { get; set; } = true;
        public bool IsDrawCoord { get; set; } = true;
        public void SetSysVarLong(string pszName, int lVal) { }

        // Selection sets and result buffers read the current control's drawing.
        public void MakeCurrentOcx() => MxDrawDatabaseClass.Current = database;
        public object GetDatabase() => database;
        public MxDrawMcDbObject ObjectIdToObject(long lId) => database.ObjectIdToObject(lId);
        public MxDrawMcDbObject HandleToObject(string pszHandle) => database.HandleToObject(pszHandle);

        // Raises ImplementCommandEvent with the id, as the control does for a command the program defines.
        public void DoCommand(int iCommandId) =>
            ImplementCommandEvent?.Invoke(this, new _DMxDrawXEvents_ImplementCommandEventEvent(iCommandId));

        public long AddLayer(string pszName) => database.AddLayer(pszName).ObjectID;
        public void UpdateDisplay() => Invalidate();
        public void ZoomAll() => Invalidate();
        public void ZoomWindow(double dX1, double dY1, double dX2, double dY2) => Invalidate();

        public object Cal(string pszCmd)
        {
            switch (pszCmd.Trim())
            {
                case "Mx_UndoMark": return null;
                case "Mx_ClearDwgFileSearchPath": return null; // no DWG files are read: no search paths
                case "ExApp_RotatePaper": return null; // 没有打开的图纸，无可旋转
                default: throw new NotSupportedException("MxDraw stand-in: no control function " + pszCmd);
            }
        }

        // Mx_Explode answers the result code (0) then the ids of the pieces it adds, as callers read it.
        public object CallEx(string pszCmd, MxDrawResbuf pParam)
        {
            switch (pszCmd.Trim())
            {
                case "Mx_AddDwgFileSearchPath": return null; // no DWG files are read: no search paths
                case "Mx_Explode":
                    var result = new MxDrawResbufClass();
                    result.AddLong(0);
                    for (int i = 0; i < pParam.Count; i++)
                    {
                        var ent = database.ObjectIdToObject(pParam.AtObjectId(i));
                        var pieces = ent is MxDrawBlockReference blk ? blk.Explode() : ent?.GetProp("ExplodeEx");
                        for (int j = 0; pieces != null && j < pieces.Count; j++)
                            result.AddObjectId(pieces.AtObject(j) is MxDrawEntityClass piece && piece.ObjectID == 0 ? database.Add(piece).ObjectID : pieces.AtObjectId(j));
                    }
                    return result;
                default: throw new NotSupportedException("MxDraw stand-in: no control function " + pszCmd);
            }
        }

        // The stand-in reads no DWG files: no block is defined (0).
        public int InsertBlock(string pszDwgFileName, string pszBlkName) => 0;

        // No block definitions exist (see InsertBlock): there is no block named pszBlkName to reference.
        public long DrawBlockReference(double dPosX, double dPosY, string pszBlkName, double dScale, double dAng) => 0;

        // Adds an entity that is in no drawing yet (e.g. a piece of GetProp "ExplodeEx") as it is.
        public long DrawEntity(MxDrawMcDbObject pEntity)
        {
            var ent = (MxDrawEntityClass)pEntity;
            if (ent.ObjectID == 0) database.Add(ent);
            return ent.ObjectID;
        }

        // The arc from (dX1, dY1) through (dMidX, dMidY) to (dX2, dY2); 0 when the points lie on one line.
        public long DrawArc2(double dX1, double dY1, double dMidX, double dMidY, double dX2, double dY2)
        {
            var arc = MxDrawArcClass.Through(MxDrawPointClass.At(dX1, dY1), MxDrawPointClass.At(dMidX, dMidY), MxDrawPointClass.At(dX2, dY2));
            return arc == null ? 0 : Add(arc);
        }

        // The stand-in writes no DWG files: nothing is saved.
        public bool SaveDwgFile(string pszFileName) => false;

        // The stand-in reads no DWG files: nothing is opened (false); its drawing is always model space,
        // with no layouts to switch to from the command line.
        public bool OpenDwgFile(string pszFileName) => false;
        public bool IsModelSpace() => true;
        public void SendStringToExecute(string pszString) => throw new NotSupportedException("MxDraw stand-in: no command line for " + pszString);
        public void SendStringToExecuteFun(string pszString, object pParam) => throw new NotSupportedException("MxDraw stand-in: no command line for " + pszString);

        public long DrawLine(double dX1, double dY1, double dX2, double dY2) =>
            Add(new MxDrawLineClass { StartPoint = MxDrawPointClass.At(dX1, dY1), EndPoint = MxDrawPointClass.At(dX2, dY2) });

        // An aligned dimension of the two points; the stand-in lays its dimension line on them (dTextPosX/Y not kept).
        public long DrawDimAligned(double dExtLine1PointX, double dExtLine1PointY, double dExtLine2PointX, double dExtLine2PointY, double dTextPosX, double dTextPosY) =>
            Add(new MxDrawDimAlignedClass { XLine1Point = MxDrawPointClass.At(dExtLine1PointX, dExtLine1PointY), XLine2Point = MxDrawPointClass.At(dExtLine2PointX, dExtLine2PointY) });

        public long DrawCircle(double dCenerX, double dCenerY, double dRadius) =>
            Add(new MxDrawCircleClass { Center = MxDrawPointClass.At(dCenerX, dCenerY), Radius = dRadius });

        // rotation in degrees, as the control takes it; the text keeps it in radians.
        public long DrawText(double dPosX, double dPosY, string pszText, double dHeight, double dRotation, short horizontalMode, short verticalMode) =>
            Add(new MxDrawTextClass
            {
                Position = MxDrawPointClass.At(dPosX, dPosY),
                AlignmentPoint = MxDrawPointClass.At(dPosX, dPosY),
                TextString = pszText,
                Height = dHeight,
                Rotation = dRotation * Math.PI / 180,
                TextStyle = TextStyle,
            });

        public void PathMoveTo(double dX, double dY)
        {
            path.Clear();
            pathClosed = false;
            path.Add(MxDrawPointClass.At(dX, dY));
        }

        public void PathLineTo(double dX, double dY) => path.Add(MxDrawPointClass.At(dX, dY));
        public void PathMakeClosed() => pathClosed = true;

        // Makes a polyline of the path with width LineWidth, and starts a new path.
        public long DrawPathToPolyline()
        {
            var pl = new MxDrawPolylineClass { IsClosedStatus = pathClosed };
            foreach (var p in path) pl.AddVertexAt(p, 0, LineWidth, LineWidth);
            path.Clear();
            pathClosed = false;
            return Add(pl);
        }

        // Makes a solid hatch bounded by the path, and starts a new path.
        public long DrawPathToHatch(double dPatternScale)
        {
            // dPatternScale is not used here: every hatch is a solid fill with no pattern to
            // scale, whereas the control scales the hatch pattern by it.
            var hatch = new MxDrawHatchClass();
            hatch.Loops.Add(new List<MxDrawPoint>(path));
            path.Clear();
            pathClosed = false;
            return Add(hatch);
        }

        long Add(MxDrawEntityClass ent)
        {
            // Only the colour index, layer and line type reach the entity; DrawColor is never
            // applied, and LineWidth reaches only path polylines. The control gives drawn entities
            // these settings too.
            ent.colorIndex = (MCAD_COLOR)DrawCADColorIndex;
            ent.Layer = LayerName;
            ent.LineType = LineType;
            database.AddLayer(LayerName);
            return database.Add(ent).ObjectID;
        }
    }

    public delegate void _DMxDrawXEvents_ImplementCommandEventEventHandler(object sender, _DMxDrawXEvents_ImplementCommandEventEvent e);
    public delegate void _DMxDrawXEvents_SelectModifiedEventHandler(object sender, _DMxDrawXEvents_SelectModifiedEvent e);
    public delegate void _DMxDrawXEvents_MouseEventEventHandler(object sender, _DMxDrawXEvents_MouseEventEvent e);

    public class _DMxDrawXEvents_ImplementCommandEventEvent
    {
        public short iCommandId;
        public _DMxDrawXEvents_ImplementCommandEventEvent(int iCommandId) { this.iCommandId = (short)iCommandId; }
    }

    public class _DMxDrawXEvents_SelectModifiedEvent
    {
        public object pAryId;
    }

    public class _DMxDrawXEvents_MouseEventEvent
    {
        public int lType;
        public double dX;
        public double dY;
    }
}
