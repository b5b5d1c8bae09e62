// STAND-IN for the MxDraw CAD control (the ActiveX control AxMxDrawXLib.AxMxDrawX), a CAD system that is
// not rebuilt. This file holds the control as a plain Windows Forms control over an in-memory drawing
// (MxDrawDatabaseClass): the Draw* calls add entities with the current drawing settings and return their
// ids, and its events. It opens and saves no DWG files and paints nothing.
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
        public double LineWidth { get; set; }
        public string LineType { get; set; } = "ByLayer";
        public string LayerName { get; set; } = "0";
        public string TextStyle { get; set; } = "Standard";

        // Selection sets and result buffers read the current control's drawing.
        public void MakeCurrentOcx() => MxDrawDatabaseClass.Current = database;
        public object GetDatabase() => database;
        public MxDrawMcDbObject ObjectIdToObject(long lId) => database.ObjectIdToObject(lId);
        public MxDrawMcDbObject HandleToObject(string pszHandle) => database.HandleToObject(pszHandle);

        // Raises ImplementCommandEvent with the id, as the control does for a command the program defines.
        public void DoCommand(int iCommandId) =>
            ImplementCommandEvent?.Invoke(this, new _DMxDrawXEvents_ImplementCommandEventEvent(iCommandId));

        public void AddLayer(string pszName) => database.AddLayer(pszName);
        public void UpdateDisplay() => Invalidate();
        public void ZoomAll() => Invalidate();

        // The stand-in writes no DWG files: nothing is saved.
        public bool SaveDwgFile(string pszFileName) => false;

        public long DrawLine(double dX1, double dY1, double dX2, double dY2) =>
            Add(new MxDrawLineClass { StartPoint = MxDrawPointClass.At(dX1, dY1), EndPoint = MxDrawPointClass.At(dX2, dY2) });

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

        long Add(MxDrawEntityClass ent)
        {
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
        public int iCommandId;
        public _DMxDrawXEvents_ImplementCommandEventEvent(int iCommandId) { this.iCommandId = iCommandId; }
    }

    public class _DMxDrawXEvents_SelectModifiedEvent
    {
        public object pAryId;
        public _DMxDrawXEvents_SelectModifiedEvent(object pAryId) { this.pAryId = pAryId; }
    }

    public class _DMxDrawXEvents_MouseEventEvent
    {
        public int lType;
        public double dX;
        public double dY;
        public _DMxDrawXEvents_MouseEventEvent(int lType, double dX, double dY) { this.lType = lType; this.dX = dX; this.dY = dY; }
    }
}
