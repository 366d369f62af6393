/*
 * Holds an effect-matching Code with its group, name and child count. It serializes these as five
 * fields joined by a random separator written before a '!'. A list format joins several such
 * strings with one fixed separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorriTro.TimeAxis
{
    public class SimilarCode
    {
        public string GroupID { get; set; } = string.Empty;
        public string Group { get; set; } = string.Empty;

        /// <summary>
        /// 该属性系alpha3数据回馈而来 
        /// 新弄了个SimilarCode 所以说把原来的那个给复用了（不需要世界唯一 只要是组内独特就行了
        /// </summary>
        public string Name { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public int ShapeID { get; set; } = -1;
        public int ChildrenCount { get; set; }

        public int OriginSldID { get; set; }

        public SimilarCode(string code)
        {
            this.Code = code;
        }

        /// <summary>
        /// Compares shapes only when both ShapeIDs are non-negative; otherwise Code alone decides,
        /// as for parsed codes whose ShapeID stays -1.
        /// </summary>
        public bool IsSimilar(SimilarCode scode)
        {
            if (this.ShapeID >= 0 && scode.ShapeID>= 0)
            {
                return this.Code == scode.Code && this.ShapeID == scode.ShapeID;
            }
            return this.Code == scode.Code;
        }


        /// <summary>
        /// Everything before the first '!' is the separator. The rest must split into exactly five
        /// parts, GroupID, Group, Name, Code and ChildrenCount, or null is returned. A
        /// ChildrenCount that does not parse becomes 0, and ShapeID and OriginSldID are not in the
        /// text.
        /// </summary>
        public static SimilarCode Parse(string rawCode)
        {
            int spliterIndex = rawCode.IndexOf('!');
            if (spliterIndex < 0) return null;

            string spliter = rawCode.Substring(0, spliterIndex);
            string[] items = rawCode.Substring(spliterIndex + 1).Split(new string[] { spliter }, StringSplitOptions.None);
            if (items.Length != 5) return null;

            string groupID = items[0];
            string groupName = items[1];
            string Name = items[2];
            string code = items[3];
            Int32.TryParse(items[4], out int childrenCount);
            return new SimilarCode(code) { Group = groupName, Name = Name, GroupID = groupID, ChildrenCount = childrenCount };

        }

        /// <summary>
        /// Example output: "#512!g#512grp#512 #512ctaf0#5123". Blank fields are written as one
        /// space, and Parse keeps that space rather than restoring an empty string.
        /// </summary>
        public override string ToString()
        {
            string prefix = CreateSpliter();

            string a = string.IsNullOrWhiteSpace(GroupID) ? " " : GroupID;
            string b = string.IsNullOrWhiteSpace(Group) ? " " : Group;
            string c = string.IsNullOrWhiteSpace(Name) ? " " : Name;
            string d = string.IsNullOrWhiteSpace(Code) ? " " : Code;
            string e = ChildrenCount.ToString();
            return prefix + "!" + a + prefix + b + prefix + c + prefix + d + prefix + e;
        }

        private string CreateSpliter()
        {
            // Creates a new Random on each call. The prefix is "#" plus a number from 100 to 998,
            // redrawn until no text field contains it, so the split in Parse cannot cut a field.
            Random random = new Random();
            string spliter;
            do
            {
                spliter = "#" + random.Next(100, 999).ToString();
            } while (GroupID.Contains(spliter)|| Group.Contains(spliter) || Name.Contains(spliter)|| Code.Contains(spliter));

            return spliter;
        }

        //对code容器的重载
        public static string ToString2(IEnumerable<SimilarCode> codes)
        {
            string spliterBigCode = "/*@4%";
            return string.Join(spliterBigCode , codes);
        }

        /// <summary>
        /// Pieces that fail Parse are dropped, so empty input gives an empty array.
        /// </summary>
        public static SimilarCode[] Parse2(string rawCodes)
        {
            string spliterBigCode = "/*@4%";
            string[] rawCodeStrs = rawCodes.Split(new string[] { spliterBigCode },StringSplitOptions.None);
            List<SimilarCode> results = new List<SimilarCode>();
            foreach (var rawStr in rawCodeStrs)
            {
                var temp = SimilarCode.Parse(rawStr);
                if (temp != null)
                {
                    results.Add(temp);
                }
            }
            
            return results.ToArray();
        }


    }
}
