// Stand-in for GalriVia.EngineControl.Recognition, the recognition engine host that this version of the client
// calls (a whole engine, not in the tree; the engine in 007_GalriViaService is not what this client calls).
// It reports its progress through Fabric.SetProgessBar, records the two manually chosen offset points on the
// out data where the out data has a place for them (XZBeamBookModelData.realOffsetPoint), and recognizes
// nothing: the out data stays empty. Compiled into GalriVia.App.
using GalriVia.CM.Data.EngineInPut;
using GalriVia.CM.Data.EngineOutPut;
using GalriVia.Common;
using GalriVia.Common.PublicEntity;
using GalriVia.MD.Control.OutData.Structure;

namespace GalriVia.EngineControl
{
    public class Recognition
    {
        private readonly EGInData inData;
        private readonly XZEngineData outData;

        public Recognition(EGInData inData, XZEngineData outData)
        {
            this.inData = inData;
            this.outData = outData;
        }

        /// <summary>识别：从 meter 起走 step 的进度；本替身不识别任何构件</summary>
        public void DoRecognition(int meter, int step, string tip)
        {
            Fabric.SetProgessBar(tip, meter, 0);
            Fabric.SetProgessBar(tip, meter + step, 0);
        }

        /// <summary>人工指定的两图对齐点：配筋图上的点、计算书图上的同一点</summary>
        public void ManualSelectTwoChartOffsetPoint(XZPoint firstChartPoint, XZPoint secondChartPoint)
        {
            if (outData is XZBeamBookModelData book)
            {
                book.realOffsetPoint = new XZPoint(secondChartPoint.x - firstChartPoint.x, secondChartPoint.y - firstChartPoint.y);
            }
            if (inData?.SkuInfo != null)
            {
                inData.SkuInfo.IsNeedManualSelectOffsetPoint = true;
            }
        }
    }
}
