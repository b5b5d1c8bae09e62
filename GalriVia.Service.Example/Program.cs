/*
 * Command-line entry that loads one JSON drawing file and fills Fabric's shared collections
 * through DrawingLoader. It then runs the beam-drawing analysis followed by the calculation-book
 * one and prints both postData strings.
 */
using System;
using System.IO;
using GalriVia.Common;
using Newtonsoft.Json;

namespace GalriVia.Service.Example
{
    /// <summary>
    /// 读入手工图纸（JSON），像计算书对比审查那样写入 Fabric：梁平法图进 *Copy 集合，计算书图进主集合；
    /// 运行梁平法的 StructureRelation 与计算书的 StructurePuteBookRelation，打印两者的 postData
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: GalriVia.Service.Example <drawing.json>");
                return 2;
            }
            DrawingFile file = JsonConvert.DeserializeObject<DrawingFile>(File.ReadAllText(args[0]));
            Fabric.IsComputeBookChartStep = true;
            DrawingLoader.Fill(file.chart, Fabric.semantic_RelationDicCopy, Fabric.geometryLayerAllObjectListCopy, Fabric.beamGeomHandleToSubGeomListCopy);
            // A missing book drawing becomes an empty one, so the run continues with no book
            // semantics added; isBook makes in-place marks Mark.
            DrawingLoader.Fill(file.book ?? new Drawing(), Fabric.semantic_RelationDic, Fabric.geometryLayerAllObjectList, Fabric.beamGeomHandleToSubGeomList, true);

            StructureRelation chart = new StructureRelation();
            chart.Start(0, 100);
            Console.WriteLine("StructureRelation.postData:");
            Console.WriteLine(chart.postData);

            StructurePuteBookRelation book = new StructurePuteBookRelation();
            // The book analysis takes the continuous beams found by the chart run, so the chart's
            // Start must run first.
            book.continuousBeams.AddRange(chart.allContinuousBeamList);
            book.Start(0, 100);
            Console.WriteLine("StructurePuteBookRelation.postData:");
            Console.WriteLine(book.postData);
            return 0;
        }
    }
}
