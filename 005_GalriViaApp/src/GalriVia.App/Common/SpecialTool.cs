/*
 * Loads an encrypted JSON configuration into static rule and semantics lists shared through
 * DataUtility and Fabric, reports the outcome through a small result wrapper, and percent-encodes
 * strings byte by byte. ImportConfigFile picks one of two files under a lib folder above the
 * install folder, depending on whether the current subject equals the requested one. It decrypts
 * and deserializes that file, then overwrites the shared lists, so code that reads those lists
 * depends on this import having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ElviTia;
using Newtonsoft.Json;
using GalriVia.Common;
using static GalriVia.Common.EnumRelation;
using GalriVia.Model.Common;
using GalriVia.Model.RuleEntity;

namespace GalriVia.App.Common
{
    /// <summary>
    /// Carries a success flag and a message; the constructor leaves Vaule at the default of T until
    /// a caller assigns it.
    /// </summary>
    public class ExcuteResult<T>
    {
        public ExcuteResult(bool state, string message)
        {
            State = state;
            Message = message;
        }
        public bool State
        {
            get;
            set;
        }

        public string Message
        { 
            get;
            set;
        }

        public T Vaule
        { 
            get;
            set;
        }
    }

    public class SpecialTool
    {
        /// <summary>
        /// 导入配置文件正常与专业
        /// </summary>
        public static ExcuteResult<bool> ImportConfigFile(XZ_ESubject type) 
        {
            // Starts as a failure with an empty message; State turns true only after every
            // assignment and the loop below finish.
            ExcuteResult<bool> execResult = new ExcuteResult<bool>(false, "");

            Dictionary<string, string> dicDoor = new Dictionary<string, string>();
             
            //1.获取安装目录地址
            //获取文件目录
            DirectoryInfo di = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + @"..\..\..\");

            //2.获取文件路径地址(建筑)
            string fileFullName = Path.Combine(di.FullName, "lib\\config_architecture.json");
                
            //2.获取文件路径地址（正常与专业）
            if (Fabric.CurSubject!=type)
            {
                 // The architecture file is kept only when Fabric.CurSubject equals the requested
                 // type; any other subject switches to the structure file.
                 fileFullName = Path.Combine(di.FullName, "lib\\config_structure.json");
            }
            
            try 
	        {	
                //3.判断文件是否存在
                if (!File.Exists(fileFullName))
                {
                    // Returns with State still false, before any shared list is touched.
                    execResult.Message="不存在该文件!";
                    return execResult;
                }

                //4.获取文件名称
                string fileName = Path.GetFileName(fileFullName);

                //5.读取文件内容
                XZ_ConfigureData v_config = JsonConvert.DeserializeObject<XZ_ConfigureData>(Encryption.DESDesdecrypt(File.ReadAllText(fileFullName)));

                // The text is decrypted before parsing, so a decryption or JSON failure goes to
                // the catch; these lists are replaced outright, even with null.
                DataUtility.GGeometry = v_config.GGeometry;
                DataUtility.GGeometrySubItemList = v_config.GraphicItemsList;
                DataUtility.GGeometryRule = v_config.GraphicItemRelationList;
                DataUtility.GItemToGeometryList = v_config.GItemToGeometryList;
                DataUtility.GeometryToGeometryList = v_config.GeometryToGeometryList;
                DataUtility.GItemToGItemRelation = v_config.GItemToItemList;

                DataUtility.GSemanticsObject = v_config.GSemanticsObject;
                DataUtility.GSemanticsItemList = v_config.GSemanticsItemList;
                // Unlike the lists above, these three keep their current values when the file
                // leaves them null.
                DataUtility.GSemanticsItemGeometryRelationList = v_config.GSemanticsItemGeometryRelationList == null ? DataUtility.GSemanticsItemGeometryRelationList : v_config.GSemanticsItemGeometryRelationList;
                DataUtility.GSemanticsItemSemanticsRelationList = v_config.GSemanticsItemSemanticsRelationList == null ? DataUtility.GSemanticsItemSemanticsRelationList : v_config.GSemanticsItemSemanticsRelationList;
                DataUtility.GSemanticsItemRefSemanticsRelationList = v_config.GSemanticsItemRefSemanticsRelationList == null ? DataUtility.GSemanticsItemRefSemanticsRelationList : v_config.GSemanticsItemRefSemanticsRelationList;


                // Rule lists for the processing steps are replaced directly, including with null.
                Fabric.RemoveRepeatSemanticRuleList = v_config.RemoveRepeatSemanticRuleList;
                Fabric.RemoveIncludeSemanticRuleList = v_config.RemoveIncludeSemanticRuleList;
                Fabric.RemoveIntersectRuleList = v_config.RemoveIntersectRuleList;
                Fabric.RectangleSemanticRuleList = v_config.RectangleSemanticRuleList;
                Fabric.MakeUpSemanticRuleList = v_config.MakeUpSemanticRuleList;
                Fabric.BuildClosedSpaceRuleList = v_config.BuildClosedSpaceRuleList;
                Fabric.ConfirmClosedSpaceRuleList = v_config.ConfirmClosedSpaceRuleList;
                Fabric.BComSpaceRuleList = v_config.BComSpaceRuleList;
               
                // A duplicate ID makes Add throw, so the result reports failure even though the
                // shared lists above are already replaced.
                foreach (SemanticsObject d in DataUtility.GSemanticsObject)
                {
                    dicDoor.Add(d.ID, d.Name);
                }

                execResult.State = true;
            }
	        catch (Exception)
	        {
              // Any exception ends here with a generic message; assignments made before the
              // failure stay in place.
              execResult.State = false;
              execResult.Message = "导入失败!";
            }
            
            return execResult;
        }


        /// <summary>
        /// Percent-encodes every UTF-8 byte, letters and digits included, as two lowercase hex
        /// digits; "A" gives "%41", "é" gives "%c3%a9", and byte 10 is padded to "%0a".
        /// </summary>
        public static string UrlEncode(string str)
        {
            StringBuilder builder = new StringBuilder();
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append("%" + Convert.ToString(bytes[i], 16).PadLeft(2, '0'));
            }
            return builder.ToString();
        }
    }
}
