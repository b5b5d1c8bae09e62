/*
 * Wraps an MxDraw ActiveX drawing control with static helpers that configure the control and its
 * drawing-file search paths, keep string values in a named dictionary of the drawing database,
 * recolor and restack entities, draw engine geometry onto a layer named "xzdebug", select and
 * erase entities, and explode block references, proxy entities and polylines. The helpers keep no
 * state of their own; they act on the control or database passed in and on the shared counters and
 * lists on Commons. Several of them call MakeCurrentOcx first so that the COM calls that follow
 * apply to that control. The write, read and remove user-data helpers share one dictionary name,
 * so they see the same records.
 */
namespace GalriVia.App.CAD {
    using AxMxDrawXLib;
    using ElviTia;
    using System;
    using GalriVia.App.Common;
    using GalriVia.App.Language;
    using GalriVia.CM.Data.BaseEntity;
    using GalriVia.CM.Data.EngineOutPut;

    /// <summary>
    /// Has only static members; callers pass the control or database to act on.
    /// </summary>
    internal class OCXUI
    {
        /// <summary>
        /// Sets the control's init string, pan, undo and line defaults, then rebuilds the
        /// drawing-file search path list from Win.getRefrence(). Any exception in these steps shows
        /// the localized CAD error message and is swallowed, so the control can be left only partly
        /// configured.
        /// </summary>
        public static void InitAxMxDrawX(ref AxMxDrawX curMxDrawX)
        {
            Chinese imp = new Chinese();
            try
            {
                curMxDrawX.Iniset = "DEFAULTSHOWMODLE=Y,EnableSingleSelection=Y,ISDISABLEEDITTEXT=Y";
                curMxDrawX.IsFirstRunPan = false;
                curMxDrawX.EnableUndo = true;
                // In debug status SetMxDrawControl is skipped, so the control keeps its default
                // toolbars, menus and command window.
                if (!Commons.DebugStatus)
                {
                    SetMxDrawControl(curMxDrawX);
                }
                // The search paths are cleared before the loop so that calling this again rebuilds
                // the list instead of adding to it.
                curMxDrawX.Cal("Mx_ClearDwgFileSearchPath ");
                curMxDrawX.LineWidth = 1.0;
                curMxDrawX.LineType = "Continuous";
                foreach (string str in Win.getRefrence())
                {
                    // Only non-empty entries that name an existing directory are added; any others
                    // are skipped.
                    if (!(string.IsNullOrEmpty(str) || !System.IO.Directory.Exists(str)))
                    {
                        // Arguments for Mx_ commands sent through CallEx travel in a resbuf,
                        // created here from its COM class id.
                        MxDrawResbuf refbufs = (MxDrawResbuf) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
                        refbufs.AddString(str);
                        curMxDrawX.CallEx("Mx_AddDwgFileSearchPath", refbufs);
                    }
                }
            }
            catch
            {
                System.Windows.MessageBox.Show(imp.cadExceptionText, imp.errorTitle);
            }
        }

        /// <summary>
        /// Hides the menu bar, toolbars, command, property and status windows, turns off grip
        /// editing, the Delete key and coordinate drawing, and sets the ORTHOMODE, GRIDMODE and
        /// DYNTRACE system variables to 0.
        /// </summary>
        public static void SetMxDrawControl(AxMxDrawX curMxDrawX)
        {
            curMxDrawX.DynToolTip = true;
            curMxDrawX.EditGripPoint = false;
            curMxDrawX.EnableDeleteKey = false;
            curMxDrawX.EnableUndo = true;
            curMxDrawX.ShowCommandWindow = false;
            curMxDrawX.ShowMenuBar = false;
            curMxDrawX.ShowModelBar = false;
            curMxDrawX.ShowPropertyWindow = false;
            curMxDrawX.ShowStatusBar = false;
            curMxDrawX.ShowToolBars = false;
            curMxDrawX.IsDrawCoord = false;
            curMxDrawX.SetSysVarLong("ORTHOMODE", 0);
            curMxDrawX.SetSysVarLong("GRIDMODE", 0);
            curMxDrawX.SetSysVarLong("DYNTRACE", 0);
        }

        /// <summary>
        /// Gets or creates the "MyExDataDictName" dictionary under the database's named objects
        /// dictionary, then gets or creates the XRecord called sName in it. The record's data is
        /// then set to a resbuf holding sVal as its first string, which is the value readUserData
        /// returns.
        /// </summary>
        public static void writeUserData(AxMxDrawX axMx, string sName, string sVal)
        {
            MxDrawDictionary dictionaryRoot = ((MxDrawDatabase) axMx.GetDatabase()).GetNamedObjectsDictionary();
            MxDrawDictionary dictTest = (MxDrawDictionary) dictionaryRoot.GetAt("MyExDataDictName", false);

            if (dictTest == null)
            {
                dictTest = (MxDrawDictionary) dictionaryRoot.AddObject("MyExDataDictName", "McDbDictionary");
            }
            MxDrawXRecord pRec = (MxDrawXRecord) dictTest.GetAt(sName, false);
            if (pRec == null)
            {
                pRec = dictTest.AddXRecord(sName);
            }
            MxDrawResbuf pResBuf = (MxDrawResbuf) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
            pResBuf.AddString(sVal);
            pRec.SetXRecordData(pResBuf);
        }

        /// <summary>
        /// Returns the first string of the XRecord called sName. It returns "" when the dictionary,
        /// the record or its data is missing, so a stored empty string and an absent record look
        /// the same to callers.
        /// </summary>
        public static string readUserData(AxMxDrawX axMx, string sName)
        {
            MxDrawDictionary dictionaryRoot = ((MxDrawDatabase) axMx.GetDatabase()).GetNamedObjectsDictionary();
            MxDrawDictionary dictTest = (MxDrawDictionary) dictionaryRoot.GetAt("MyExDataDictName", false);
            if (dictTest == null)
            {
                return "";
            }
            MxDrawXRecord pRec = (MxDrawXRecord) dictTest.GetAt(sName, false);
            if (pRec == null)
            {
                return "";
            }
            MxDrawResbuf pResBuf = pRec.GetXRecordData();
            if (pResBuf == null)
            {
                return "";
            }
            return pResBuf.AtString(0);
        }

        /// <summary>
        /// Removes the entry called sName only when both the dictionary and the record exist, so an
        /// unknown name changes nothing. The dictionary itself is left in place.
        /// </summary>
        public static void removeUserData(ref AxMxDrawX curMxDrawX, string sName)
        {
            curMxDrawX.MakeCurrentOcx();
            MxDrawDictionary dictionaryRoot = ((MxDrawDatabase) curMxDrawX.GetDatabase()).GetNamedObjectsDictionary();
            MxDrawDictionary dictTest = (MxDrawDictionary) dictionaryRoot.GetAt("MyExDataDictName", false);
            if (((dictTest != null) && (((MxDrawXRecord) dictTest.GetAt(sName, false)) != null)))
            {
                dictTest.Remove(sName);
            }
        }

        /// <summary>
        /// Applies MxDrawModifyTheColor with a fixed color value to the whole database, then
        /// refreshes the view so the change shows.
        /// </summary>
        public static void setAllEntGrayColor(AxMxDrawX axMxDrawX)
        {
            MxDrawDatabase databaseCAD = axMxDrawX.GetDatabase() as MxDrawDatabase;
            MxDrawModifyTheColor moidfyColor = (MxDrawModifyTheColor) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("971DE7AA-930E-4FA2-84F2-9230D30C16CE")));
            moidfyColor.Do(databaseCAD, 10066329);
            axMxDrawX.UpdateDisplay();
        }

        /// <summary>
        /// A null entity is ignored. Otherwise the entity gets colorIdx and a draw order one above
        /// the database's current maximum, so it is drawn on top of everything else. Example: a
        /// maximum of 41 gives this entity 42.
        /// </summary>
        public static void setColorByEnt(MxDrawEntity ent, short colorIdx, MxDrawDatabase dataBase)
        {
            if (ent != null)
            {
                ent.colorIndex = (MCAD_COLOR) colorIdx;
                MxDrawResbuf getMaxDrawOrder = dataBase.GetProp("getMaxDrawOrder");
                MxDrawResbuf drawOrder = (MxDrawResbuf) Activator.CreateInstance(Type.GetTypeFromCLSID(
                    new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
                // The maximum is read as a long and narrowed to int before 1 is added.
                long max = getMaxDrawOrder.AtLong(0);
                drawOrder.AddLong((int) max + 1);
                ent.SetProp("drawOrder", drawOrder);
            }
        }

        /// <summary>
        /// Does nothing when the handle does not resolve to an entity.
        /// </summary>
        public static void setColorByHandle(string handle, short colorIdx, AxMxDrawX axMxDrawX)
        {
            MxDrawEntity ent = (axMxDrawX.HandleToObject(handle)) as MxDrawEntity;
            MxDrawDatabase dataBase = (axMxDrawX == null) ? null : (axMxDrawX.GetDatabase() as MxDrawDatabase);
            if (ent != null)
            {
                setColorByEnt(ent, colorIdx, dataBase);
            }
        }

        /// <summary>
        /// Asks the user for a rectangle's second corner, using ptL as the first. It returns false
        /// when no point comes back. Otherwise it orders the pair by x only, so that ptL holds the
        /// smaller x; y is not ordered. Example: ptL (10,5) and a picked (3,8) give ptL (3,8) and
        /// ptR (10,5).
        /// </summary>
        public static bool selectAnotherPointForRectangle(ref MxDrawPoint ptL, ref MxDrawPoint ptR)
        {
            MxDrawUtility cadUtility = (MxDrawUtility) Activator.CreateInstance(Type.GetTypeFromCLSID(
                new Guid("5B999DE6-E913-4D25-99E2-27B7F2F5D603")));
            MxDrawPoint ptRightNew = cadUtility.GetCorner(ptL, "请选择第二点:");
            if (ptRightNew == null)
            {
                return false;
            }
            else
            {
                // A pick with an x equal to ptL.x goes to the swap branch below.
                if (ptRightNew.x > ptL.x)
                {
                    ptR = ptRightNew;
                    return true;
                }
                // ptR's coordinates are set in place, which changes the point object the caller
                // passed as ptR, before ptL is replaced by the picked point.
                ptR.x = ptL.x;
                ptR.y = ptL.y;
                ptL = ptRightNew;
                return true;
            }
        }

        /// <summary>
        /// Traces a closed rectangle path through the four corners made from the two points' x and
        /// y values, so the order of the points does not matter. It fills the path as a hatch with
        /// color index 5, sets its transparency to 50, refreshes the view and returns the hatch
        /// entity.
        /// </summary>
        public static MxDrawEntity drawSelectArea(ref AxMxDrawX curMxDrawX, MxDrawPoint rectangleFirstPoint,
            MxDrawPoint rectangleSecondPoint)
        {
            curMxDrawX.PathMoveTo(rectangleFirstPoint.x, rectangleFirstPoint.y);
            curMxDrawX.PathLineTo(rectangleFirstPoint.x, rectangleSecondPoint.y);
            curMxDrawX.PathLineTo(rectangleSecondPoint.x, rectangleSecondPoint.y);
            curMxDrawX.PathLineTo(rectangleSecondPoint.x, rectangleFirstPoint.y);
            curMxDrawX.PathLineTo(rectangleFirstPoint.x, rectangleFirstPoint.y);
            curMxDrawX.DrawCADColorIndex = (short) 5;
            long id = curMxDrawX.DrawPathToHatch(1.0);
            MxDrawEntity dd = (MxDrawEntity) curMxDrawX.ObjectIdToObject(id);
            MxDrawResbuf set = (MxDrawResbuf) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
            set.AddLong(50);
            dd.SetProp("transparency", set);
            curMxDrawX.UpdateDisplay();
            return dd;
        }

        /// <summary>
        /// Zooms to the box spanned by the two points, widened by distzoom on every side. Each axis
        /// is ordered first, so the points may come in any order. Example: x 100 and 50, y 200 and
        /// 400, default 2000, gives a window from (-1950,-1800) to (2100,2400).
        /// </summary>
        public static void zoom(AxMxDrawX curMxDrawX, double xL, double yL, double xR, double yR,
            double distzoom = 2000.0)
        {
            curMxDrawX.MakeCurrentOcx();

            double xLL;
            double yLL;
            double xRR;
            double yRR;
            if (xL < xR)
            {
                xLL = xL - distzoom;
                xRR = xR + distzoom;
            }
            else
            {
                xLL = xR - distzoom;
                xRR = xL + distzoom;
            }
            if (yL < yR)
            {
                yLL = yL - distzoom;
                yRR = yR + distzoom;
            }
            else
            {
                yLL = yR - distzoom;
                yRR = yL + distzoom;
            }
            curMxDrawX.ZoomWindow(xLL, yLL, xRR, yRR);
        }

        /// <summary>
        /// First makes layer "0" on, thawed and unlocked. It then walks every layer: entities on
        /// layers that are off or frozen are erased, and layers that are visible but locked are
        /// unlocked. Because layer "0" was turned on and thawed first, its entities are kept. The
        /// layer records themselves stay in the table.
        /// </summary>
        public static void openZeroLayerAndDeleteUnit(ref AxMxDrawX curMxDrawX)
        {
            MxDrawDatabase database = (MxDrawDatabase) curMxDrawX.GetDatabase();
            IMxDrawLayerTable layerTable = (IMxDrawLayerTable) database.GetLayerTable();
            MxDrawLayerTableRecord layerRecord = layerTable.GetAt("0", true);
            if (layerRecord != null)
            {
                if (layerRecord.IsOff)
                {
                    layerRecord.IsOff = false;
                }
                if (layerRecord.IsFrozen)
                {
                    layerRecord.IsFrozen = false;
                }
                if (layerRecord.IsLocked)
                {
                    layerRecord.IsLocked = false;
                }
            }
            MxDrawLayerTableIterator layerIterator = layerTable.NewIterator();
            if (layerIterator != null)
            {
                while (!layerIterator.Done())
                {
                    MxDrawLayerTableRecord tempRecord = layerIterator.GetRecord();
                    if (tempRecord.IsOff || tempRecord.IsFrozen)
                    {
                        MxDrawSelectionSet set = (MxDrawSelectionSet) Activator.CreateInstance(Type.GetTypeFromCLSID(
                            new Guid("40A24B41-473D-4022-9000-0A600440A63D")));
                        MxDrawResbuf value = (MxDrawResbuf) Activator.CreateInstance(Type.GetTypeFromCLSID(
                            new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
                        // DXF group code 8 is the layer name, so the selection gets every entity
                        // on this layer.
                        value.AddStringEx(tempRecord.Name, 8);
                        set.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, value);
                        for (int i = 0; i < set.Count; i++)
                        {
                            set.Item(i).Erase();
                        }
                    }
                    else if (tempRecord.IsLocked)
                    {
                        tempRecord.IsLocked = false;
                    }
                    layerIterator.Step(true, false);
                }
            }
        }

        /// <summary>
        /// A null entity is ignored. When closeLayer is true, every entity on ent's layer, ent
        /// included, is erased by a layer-name filter (DXF group 8). Otherwise only ent is erased.
        /// The layer record itself is never removed.
        /// </summary>
        public static void deleteEntOrLayer(AxMxDrawX curMxDrawX, MxDrawEntity ent, bool closeLayer)
        {
            curMxDrawX.MakeCurrentOcx();
            if (ent != null)
            {
                if (closeLayer)
                {
                    MxDrawSelectionSet set = (MxDrawSelectionSet) Activator.CreateInstance(Type.GetTypeFromCLSID(
                        new Guid("40A24B41-473D-4022-9000-0A600440A63D")));
                    MxDrawResbuf value = (MxDrawResbuf) Activator.CreateInstance(Type.GetTypeFromCLSID(
                        new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
                    value.AddStringEx(ent.Layer, 8);
                    set.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, value);
                    for (int i = 0; i < set.Count; i++)
                    {
                        set.Item(i).Erase();
                    }
                }
                else
                {
                    ent.Erase();
                }
            }
        }

        /// <summary>
        /// Crossing selection between the two points, which gets entities inside the window or
        /// crossing its edges. It returns null rather than an empty set, so callers must check for
        /// null.
        /// </summary>
        public static MxDrawSelectionSet getRectEntCross(AxMxDrawX curMxDrawX, MxDrawPoint ptMin, MxDrawPoint ptMax)
        {
            curMxDrawX.MakeCurrentOcx();

            MxDrawSelectionSet itemSet1 = (MxDrawSelectionSet) Activator.CreateInstance(Type.GetTypeFromCLSID(
                new Guid("40A24B41-473D-4022-9000-0A600440A63D")));
            itemSet1.Select2(MCAD_McSelect.mcSelectionSetCrossing, ptMin, ptMax, null, null);
            if (itemSet1.Count > 0)
            {
                return itemSet1;
            }

            return null;
        }

        /// <summary>
        /// Draws an engine item chosen by its runtime type: a line, circle, arc or text. Each
        /// entity goes on the "xzdebug" layer and gets colorIdx only when isGray is true. It
        /// returns the new entity's handle, or "" for any other type or when the drawn object
        /// cannot be fetched. LineWidth is set to 0 first and stays set on the control for later
        /// drawing.
        /// </summary>
        public static string drawXZObject(IXZObject item, AxMxDrawX localMxDrawX1, int colorIdx, bool isGray = true)
        {
            string handle = "";
            localMxDrawX1.LineWidth = 0.0;
            MxDrawDatabase dataBase = (localMxDrawX1 == null) ? null : (localMxDrawX1.GetDatabase() as MxDrawDatabase);
            if (item is XZELLine)
            {
                // A line item is drawn from its MinPoint to its MaxPoint.
                long lineID = localMxDrawX1.DrawLine(item.MinPoint.x, item.MinPoint.y, item.MaxPoint.x, item.MaxPoint.y);
                MxDrawLine line = (MxDrawLine)localMxDrawX1.ObjectIdToObject(lineID);
                if (line != null)
                {
                    handle = line.handle;
                    line.Layer = "xzdebug";
                    if (isGray)
                    {
                        setColorByEnt(line, (short)colorIdx, dataBase);    
                    }
                }
            }
            else if (item is XZELCircle)
            {
                XZELCircle circle = (XZELCircle)item;
                long circleId = localMxDrawX1.DrawCircle(circle.Center.x, circle.Center.y, circle.Radius);
                MxDrawCircle c = (MxDrawCircle)localMxDrawX1.ObjectIdToObject(circleId);
                if (c != null)
                {
                    handle = c.handle;
                    c.Layer = "xzdebug";
                    if (isGray)
                    {
                        setColorByEnt(c, (short)colorIdx, dataBase);
                    }
                }
            }
            else if (item is XZELArc)
            {
                XZELArc arc = (XZELArc)item;
                // DrawArc2 builds an arc through three points, so a point on the circle between
                // start and end is computed to decide which side of the chord the arc lies on.
                XZPoint po = OCXDATA.getMidPointOnCircle(arc.StartPoint, arc.EndPoint, arc.Center, arc.Radius);
                long arcId = localMxDrawX1.DrawArc2(arc.StartPoint.x, arc.StartPoint.y, po.x, po.y, arc.EndPoint.x, arc.EndPoint.y);
                MxDrawArc a = (MxDrawArc)localMxDrawX1.ObjectIdToObject(arcId);
                if (a != null)
                {
                    handle = a.handle;
                    a.Layer = "xzdebug";
                    
                    if (isGray)
                    {
                        setColorByEnt(a, (short)colorIdx, dataBase);
                    }
                }
            }
            else if (item is XZELText)
            {
                XZELText text = (XZELText) item;
                // Converts the rotation from radians to degrees; for example π/2 becomes 90.
                double rotation = (text.Rotation ) * 180/Math.PI;
                // The text is anchored at its Centroid, centered horizontally and on its bottom
                // line vertically; arcId here holds the text's object id.
                long arcId = localMxDrawX1.DrawText(text.Centroid.x, text.Centroid.y, text.TextString, text.Height, rotation,(short)TextHorzMode.TextCenter, (short)TextVertMode.BottomLine);
                MxDrawText a = (MxDrawText)localMxDrawX1.ObjectIdToObject(arcId);
                if (a != null)
                {
                    handle = a.handle;
                    a.Layer = "xzdebug";
                    if (isGray)
                    {
                        setColorByEnt(a, (short)colorIdx, dataBase);
                    }
                }
            }
            return handle;
        }


        /// <summary>
        /// Draws an unused-object record chosen by its objectType string, compared after ToUpper so
        /// case does not matter: "LINE" between the start and end points, "ARC" through a computed
        /// midpoint, and "CIRCLE" from center and radius. Every drawn entity goes on "xzdebug" and
        /// gets colorIdx. Any other type returns "".
        /// </summary>
        public static string drawUnUsedObject(XZEngineUnUsedObject item, AxMxDrawX localMxDrawX1, int colorIdx, bool isGray = true)
        {
            string handle = "";
            localMxDrawX1.LineWidth = 0.0;
            MxDrawDatabase dataBase = (localMxDrawX1 == null) ? null : (localMxDrawX1.GetDatabase() as MxDrawDatabase);
            if (item.objectType.ToUpper() == "LINE")
            {
                long lineID = localMxDrawX1.DrawLine(item.startPoint.x, item.startPoint.y, item.endPoint.x, item.endPoint.y);
                MxDrawLine line = (MxDrawLine)localMxDrawX1.ObjectIdToObject(lineID);
                if (line != null)
                {
                    handle = line.handle;
                    line.Layer = "xzdebug";
                    setColorByEnt(line, (short)colorIdx, dataBase);
                }
            }
            else if (item.objectType.ToUpper() == "ARC")
            {
                XZPoint po = OCXDATA.getMidPointOnCircle(item.startPoint, item.endPoint, item.centerPoint, item.radius);
                long arcId = localMxDrawX1.DrawArc2(item.startPoint.x, item.startPoint.y, po.x, po.y, item.endPoint.x, item.endPoint.y);
                MxDrawArc a = (MxDrawArc)localMxDrawX1.ObjectIdToObject(arcId);
                if (a != null)
                {
                    handle = a.handle;
                    a.Layer = "xzdebug";
                    setColorByEnt(a, (short)colorIdx, dataBase);
                }
            }
            else if (item.objectType.ToUpper() == "CIRCLE")
            {
                long circleId = localMxDrawX1.DrawCircle(item.centerPoint.x, item.centerPoint.y, item.radius);
                MxDrawCircle c = (MxDrawCircle)localMxDrawX1.ObjectIdToObject(circleId);
                if (c != null)
                {
                    handle = c.handle;
                    c.Layer = "xzdebug";
                    setColorByEnt(c, (short)colorIdx, dataBase);
                }
            }
            return handle;
        }

        /// <summary>
        /// Runs an interactive pick with the given prompt and does not accept an empty answer. It
        /// returns the entity only when the prompt ends with mcOk; a cancel, any other status or an
        /// exception gives null.
        /// </summary>
        public static MxDrawEntity selectEnt(string prompt)
        {
            try
            {
                MxDrawUiPrEntity result = (MxDrawUiPrEntity) Activator.CreateInstance(Type.GetTypeFromCLSID(
                    new Guid("DAB7F310-1519-4131-80AC-918B4564A213")));
                result.message = prompt;
                result.isAllowNone = false;
                MxDrawUiPrEntity obj = result;
                if (obj.go() == MCAD_McUiPrStatus.mcOk)
                {
                    return obj.Entity();
                }
            }
            catch
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Clears the two shared debug lists on Commons, then fills them with the distinct Dxf0
        /// strings and object names of the entities in the selection. The lists keep these values
        /// until the next call.
        /// </summary>
        public static void debugEntType(MxDrawSelectionSet selectionSet, string stepName)
        {
            Commons.dxf0DebugList.Clear();
            Commons.typeDebugList.Clear();
            for (int i = 0; i < selectionSet.Count; i++)
            {
                MxDrawEntity ent = selectionSet.Item(i);
                if (!Commons.dxf0DebugList.Contains(ent.Dxf0.ToString()))
                {
                    Commons.dxf0DebugList.Add(ent.Dxf0.ToString());
                }
                if (!Commons.typeDebugList.Contains(ent.ObjectName))
                {
                    Commons.typeDebugList.Add(ent.ObjectName);
                }

            }
            foreach (string s in Commons.typeDebugList)
            {
                
            }
        }

        /// <summary>
        /// Selects every entity in the drawing and returns true at the first proxy entity whose
        /// originalClassName contains "TDb". It returns false otherwise, including for an empty
        /// drawing.
        /// </summary>
        public static bool hasTianZhenObject(AxMxDrawX curMxDrawX)
        {
            curMxDrawX.MakeCurrentOcx();

            MxDrawSelectionSet selectionSet = (MxDrawSelectionSet)Activator.CreateInstance(Type.GetTypeFromCLSID(
                new Guid("40A24B41-473D-4022-9000-0A600440A63D")));
            selectionSet.Select2(MCAD_McSelect.mcSelectionSetAll, null, null, null, null);
            for (int i = 0; i < selectionSet.Count; i++)
            {
                MxDrawEntity item = selectionSet.Item(i);
                if (item is MxDrawProxyEntity)
                {
                    string objectName = ((MxDrawProxyEntity) item).originalClassName;
                    if (!string.IsNullOrWhiteSpace(objectName) && objectName.Contains("TDb"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Explodes a block reference and erases it; a null block does nothing. Each call raises
        /// Commons.layerId. Pieces that are themselves block references try a re-insert from the
        /// first directory in paths that holds their source file, and that new reference is
        /// exploded in turn; the piece itself is then exploded recursively. Other pieces on layer
        /// "0" move to "E" plus the counter's current value.
        /// </summary>
        public static void explodBlock(ref AxMxDrawX axMx, MxDrawBlockReference block, string[] paths)
        {
            if (block != null)
            {
                Commons.layerId++;
                string layer = block.Layer;
                string lineType = block.LineType;
                MxDrawResbuf ptr = block.Explode();
                MxDrawDatabase pDb = (MxDrawDatabase)axMx.GetDatabase();
                for (int i = 0; i < ptr.Count; i++)
                {
                    MxDrawEntity item = (MxDrawEntity)pDb.ObjectIdToObject(ptr.AtLong(i));
                    if (item is MxDrawBlockReference)
                    {
                        MxDrawBlockReference childBlock = (MxDrawBlockReference)item;
                        MxDrawResbuf blockPath = childBlock.BlockTableRecord.GetProp("pathName");
                        if (blockPath != null && blockPath.Count > 0)
                        {
                            for (int j = 0; j < blockPath.Count; j++)
                            {
                                string path = blockPath.AtString(j);
                                if (!string.IsNullOrWhiteSpace(path))
                                {
                                    string finalPath = string.Empty;
                                    string pathWithOutPre = string.Empty;
                                    // Keeps the last backslash and the file name, so "d\x.dwg"
                                    // gives "\x.dwg"; a name with no backslash is given one in
                                    // front.
                                    if (path.IndexOf("\\") != -1)
                                    {
                                        pathWithOutPre = path.Substring(path.LastIndexOf("\\"));
                                    }
                                    else
                                    {
                                        pathWithOutPre = "\\" + path;
                                    }
                                    if (paths.Length > 0)
                                    {
                                        for (int k = 0; k < paths.Length; k++)
                                        {
                                            if (!string.IsNullOrWhiteSpace(paths[k]))
                                            {
                                                // The directory and "\name" are joined as plain
                                                // strings, so "lib" gives "lib\x.dwg".
                                                finalPath = paths[k] + pathWithOutPre;
                                                if (System.IO.File.Exists(finalPath))
                                                {
                                                    // A GUID-based name keeps repeated inserts of the
                                                    // same file from clashing with existing block
                                                    // definitions.
                                                    string newBlockName = "xzBlk" + Guid.NewGuid().ToString();
                                                    int state = axMx.InsertBlock(finalPath, newBlockName);
                                                    // A nonzero state counts as a successful insert, and
                                                    // the break stops at the first directory that
                                                    // worked.
                                                    if (state != 0)
                                                    {
                                                        // The new reference takes the child's position and
                                                        // rotation, and only the x scale factor.
                                                        long newBlockRef = axMx.DrawBlockReference(childBlock.Position.x, childBlock.Position.y, newBlockName,
                                                        childBlock.ScaleFactors.sx, childBlock.Rotation);
                                                        MxDrawBlockReference newBlock = (MxDrawBlockReference)axMx.ObjectIdToObject(newBlockRef);
                                                        if (newBlock != null)
                                                        {
                                                            explodBlock(ref axMx,newBlock, paths);
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The child reference is exploded recursively whether or not a replacement
                        // was inserted above.
                        explodBlock(ref axMx, item as MxDrawBlockReference,paths);

                    }
                    else if (item != null && item.Layer.Equals("0"))
                    {
                        item.Layer = "E" + Commons.layerId.ToString();
                    }
                }
                // The source reference is erased only after all of its pieces have been handled.
                block.Erase();
            }
        }

        /// <summary>
        /// Explodes a proxy entity through the Mx_Explode command, explodes any proxy pieces
        /// recursively, moves layer-"0" pieces to "E" plus the counter, then erases the original
        /// proxy. The counter is raised once before the loop, and each nested call raises it again
        /// for the siblings that follow.
        /// </summary>
        public static void explodProxy(ref AxMxDrawX axMx, MxDrawProxyEntity proxy)
        {
            string layer = proxy.Layer;
            MxDrawDatabase pDb = (MxDrawDatabase)axMx.GetDatabase();
            MxDrawResbuf buf = (MxDrawResbuf)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("1F9AC4CF-183E-4F49-A677-F9B201808635")));
            buf.AddObjectId(proxy.ObjectID);
            MxDrawResbuf buf2 = (MxDrawResbuf)axMx.CallEx("Mx_Explode", buf);
            Commons.layerId++;
            for (int i = 0; i < buf2.Count; i++)
            {
                MxDrawEntity ent = pDb.ObjectIdToObject(buf2.AtObjectId(i)) as MxDrawEntity;
                if (ent is MxDrawProxyEntity)
                {
                    explodProxy(ref axMx, ent as MxDrawProxyEntity);
                }
                else if (ent != null && ent.Layer.Equals("0"))
                {
                    ent.Layer = "E" + Commons.layerId.ToString();
                }
            }
            proxy.Erase();
        }

        /// <summary>
        /// Replaces a polyline with the pieces from its "ExplodeEx" property. Each piece is drawn
        /// as a new entity with the polyline's layer and line type and its resolved color, then the
        /// polyline is erased. Using the resolved color index instead of ByLayer keeps the pieces
        /// looking like the source.
        /// </summary>
        public static void expodPolyLine(ref AxMxDrawX axMx, MxDrawPolyline polyLine)
        {
            MxDrawDatabase pDb = (MxDrawDatabase)axMx.GetDatabase();
            MCAD_COLOR colorIdx = getColor(polyLine as MxDrawEntity, pDb);
            axMx.DrawCADColorIndex = (short)colorIdx;
            MxDrawResbuf buf2 = polyLine.GetProp("ExplodeEx");
            for (int i = 0; i < buf2.Count; i++)
            {
                MxDrawMcDbObject mxDrawMcDbObject = buf2.AtObject(i);
                if (mxDrawMcDbObject != null)
                {
                    long drawId = axMx.DrawEntity(mxDrawMcDbObject);
                    // Each drawn piece is fetched back by its id so its layer, line type and color
                    // can be set.
                    MxDrawEntity ent = (MxDrawEntity)axMx.ObjectIdToObject(drawId);
                    ent.Layer = polyLine.Layer;
                    ent.LineType = polyLine.LineType;
                    ent.colorIndex = colorIdx;
                }
            }
            polyLine.Erase();
        }

        /// <summary>
        /// Passes the call to the control's AddLayer and returns its result.
        /// </summary>
        public static long addLayer(ref AxMxDrawX curMxDrawX, string layerName)
        {
            return curMxDrawX.AddLayer(layerName);
        }

        /// <summary>
        /// Returns the entity's own color index, except when it is ByLayer or 0; in those cases it
        /// returns the color index of the entity's layer. Example: a ByLayer entity on a layer with
        /// index 3 gives 3.
        /// </summary>
        public static MCAD_COLOR getColor(MxDrawEntity entity, MxDrawDatabase db)
        {
            MCAD_COLOR colorIdx = entity.colorIndex;
            if (colorIdx == MCAD_COLOR.mcByLayer || (int) colorIdx == 0)
            {
                colorIdx = (MCAD_COLOR) db.GetLayerTable().GetAt(entity.Layer, true).Color.colorIndex;
            }
            return colorIdx;
        }
    }
}
