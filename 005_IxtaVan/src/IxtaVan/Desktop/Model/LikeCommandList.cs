/*
 * Stores the user's favourite command IDs as an XML file and falls back to a built-in set of three
 * IDs when the file can't be read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace IxtaVan.Desktop.Model
{
    public class LikeCommandList
    {
        public List<string> CommandIDs { get; set; }

        public LikeCommandList()
        {
            CommandIDs = new List<string>();
        }
        public void Export(string path)
        {
            FileStream fs = new FileStream(path, FileMode.Create);
            XmlSerializer xs = new XmlSerializer(typeof(LikeCommandList));
            xs.Serialize(fs, this);
            fs.Close();
        }
        /// <summary>
        /// Every failure, such as a missing or locked file or bad XML, is swallowed and answered
        /// with Create(), so callers get the default list instead of an exception.
        /// </summary>
        public static LikeCommandList Load(string path)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(LikeCommandList));
                    LikeCommandList data = xs.Deserialize(fs) as LikeCommandList;
                    fs.Close();
                    return data;
                }
            }
            catch (Exception)
            {
                return Create();
            }
        }
        /// <summary>
        /// The defaults live here and not in the constructor, so a saved file with no entries loads
        /// as an empty list and isn't refilled.
        /// </summary>
        public static LikeCommandList Create()
        {
            LikeCommandList list = new LikeCommandList()
            {
                CommandIDs = new List<string>() { "Test.OpenPanel", "Test.NoticePanel", "Test.ShapeTag" }
            };
            return list;
        }
    }
}
