/*
 * Reads a VBA project through the VBE object model. It snapshots the lowercased names of standard
 * and class modules into a VBAProjectCache and checks whether a procedure or a standard module
 * exists. It also lists the procedures of a code module whose Sub header takes no parameters or
 * exactly one. Listing walks the module one procedure block at a time, starting after the
 * declaration section. In each block, the first line that a small text scanner classifies as a
 * public Sub decides whether the block's name is kept, based on a count of the text inside its
 * first parentheses.
 */
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Vbe.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Core.VBA
{
    /// <summary>
    /// Holds copies of the name lists given at construction. Later changes to the project are not
    /// reflected.
    /// </summary>
    public class VBAProjectCache
    {
        public IList<string> StdModules => _stdModules;
        public IList<string> ClassModules => _classModules;
        private List<string> _stdModules;
        private List<string> _classModules;
        public VBAProjectCache(IEnumerable<string> stdModules, IEnumerable<string> classModules)
        {
            _stdModules = new List<string>(stdModules);
            _classModules = new List<string>(classModules);
        }
        /// <summary>
        /// The comparison is case-sensitive against names that GetVBAProjectCache stored in
        /// lowercase, so callers must pass a lowercased name, as LoadSingle does.
        /// </summary>
        public bool Contain(string name)
        {
            return _stdModules.Contains(name) || _classModules.Contains(name);
        }
    }
    public static class VBAProjectAnalyzer
    {
        /// <summary>
        /// Only standard and class modules are recorded. Forms and document modules are left out,
        /// so Contain returns false for their names.
        /// </summary>
        public static VBAProjectCache GetVBAProjectCache(VBProject project)
        {
            List<string> stdNameList = new List<string>();
            List<string> classNameList = new List<string>();
            var count = project.VBComponents.Count;
            // VBComponents is indexed from 1, so the loop runs from 1 through Count inclusive.
            for (int i = 1; i <= count; i++)
            {
                var component = project.VBComponents.Item(i);
                string name = component.Name.ToLower();
                switch (component.Type)
                {
                    case vbext_ComponentType.vbext_ct_StdModule:
                        stdNameList.Add(name);
                        break;
                    case vbext_ComponentType.vbext_ct_ClassModule:
                        classNameList.Add(name);
                        break;
                }
            }
            return new VBAProjectCache(stdNameList, classNameList);
        }
        /// <summary>
        /// 检查名为processName的过程是否存在
        /// </summary>
        /// <param name="component"></param>
        /// <param name="processName"></param>
        /// <returns></returns>
        public static bool IsProcessExist(VBComponent component, string processName)
        {
            try
            {
                component.CodeModule.get_ProcBodyLine(processName, vbext_ProcKind.vbext_pk_Proc);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 查找所有无参公共过程
        /// </summary>
        /// <param name="codeModule"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetMainProcsInCodeModule(CodeModule codeModule)
        {
            List<string> result = new List<string>();
            var startProc = codeModule.CountOfDeclarationLines + 1;
            var endProc = codeModule.CountOfLines;
            while (startProc < endProc)
            {
                string procName = codeModule.get_ProcOfLine(startProc, out vbext_ProcKind procKind);
                var countOfLines = codeModule.get_ProcCountLines(procName, procKind);
                string mainProc = GetMainProc(codeModule, startProc, countOfLines, procName);
                if (mainProc != null)
                {
                    result.Add(mainProc);
                }
                // Advancing by the full line count of the block lands on the first line of the
                // next procedure.
                startProc += countOfLines;
            }
            return result;
        }

        /// <summary>
        /// 查找可执行一个参数的公共过程
        /// </summary>
        /// <param name="codeModule"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetOneParaProcsInCodeModule(CodeModule codeModule)
        {
            List<string> result = new List<string>();
            var startProc = codeModule.CountOfDeclarationLines + 1;
            var endProc = codeModule.CountOfLines;
            while (startProc < endProc)
            {
                string procName = codeModule.get_ProcOfLine(startProc, out vbext_ProcKind procKind);
                var countOfLines = codeModule.get_ProcCountLines(procName, procKind);
                string mainProc = GetOneParaProc(codeModule, startProc, countOfLines, procName);
                if (mainProc != null)
                {
                    result.Add(mainProc);
                }
                startProc += countOfLines;
            }
            return result;
        }
        /// <summary>
        /// 分析特定行，如果有公共过程则生成
        /// </summary>
        /// <param name="codeModule"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="defaultName"></param>
        /// <returns></returns>
        private static string GetMainProc(CodeModule codeModule, int start, int count, string defaultName)
        {
            for (int i = start; i < start + count; i++)
            {
                // get_Lines with arguments i and 1 reads one line of text.
                string name = codeModule.get_Lines(i, 1);
                if (AnalyzeLine(name) == VBACodeLineType.PublicSub)
                {
                    if (GetParamterCount(name) == 0)
                    {
                        return defaultName;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 识别可执行一个参数的代码块
        /// </summary>
        /// <param name="codeModule"></param>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <param name="defaultName"></param>
        /// <returns></returns>
        private static string GetOneParaProc(CodeModule codeModule, int start, int count, string defaultName)
        {
            for (int i = start; i < start + count; i++)
            {
                string name = codeModule.get_Lines(i, 1);
                if (AnalyzeLine(name) == VBACodeLineType.PublicSub)
                {
                    if (GetParamterCount(name) == 1)
                    {
                        return defaultName;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Skips leading spaces only and looks at no more than the first 20 characters. The first
        /// other character decides the type. For example, "  Private Sub X()" gives PrivateSub,
        /// "Public Function F()" gives Other, and a line starting with a tab gives Other.
        /// </summary>
        private static VBACodeLineType AnalyzeLine(string str)
        {
            for (int i = 0; i < str.Length && i < 20; i++)
            {
                if (str[i] != ' ')
                {
                    if (str[i] == '\'')
                    {
                        return VBACodeLineType.Comment;
                    }
                    else if (str[i] == 'P' || str[i] == 'p')
                    {
                        if (IsNextString(str, i, "ublic Sub"))
                        {
                            return VBACodeLineType.PublicSub;
                        }
                        else if (IsNextString(str, i, "rivate Sub"))
                        {
                            return VBACodeLineType.PrivateSub;
                        }
                    }
                    else if ((str[i] == 'S' || str[i] == 's') && IsNextString(str, i, "ub "))
                    {
                        return VBACodeLineType.PublicSub;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return VBACodeLineType.Other;
        }

        //返回函数参数数量
        private static int GetParamterCount(string str)
        {
            // Finds the first '(' and then walks to its matching ')'. It counts commas and notes
            // whether any other non-space character appears. If there is no '(', the second loop
            // never runs and the result is 0.
            int start = 0;
            //找括号开始
            for (start = 0; start < str.Length; start++)
            {
                if (str[start] != ' ')
                {
                    if (str[start] == '(')
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            int breakStart = start;
            int commaCount = 0;
            int depth = 0;
            bool hasPara = false;

            //从括号开始
            for (start = breakStart + 1; start < str.Length; start++)
            {
                //直到遇到括号结束
                if (str[start] != ' ')
                {
                    if (str[start] == ')' && depth == 0)
                    {
                        break;
                    }
                    else
                    {
                        if (str[start] == ',')
                        {
                            commaCount++;
                        }
                        else
                        {
                            if (str[start] == '(') depth++;
                            else if (str[start] == ')') depth--;
                            hasPara = true;
                        }
                        continue;
                    }
                }

            }
            // Maps the scan to a count. For example, "Sub B()" gives 0, "Sub C(self As Shape)"
            // gives 1, and "Sub A(x As Long, y)" has one comma, so it gives 2.
            if (hasPara && commaCount == 0)
            {
                return 1;
            }
            else if (!hasPara && commaCount == 0)
            {
                return 0;
            }
            else
            {
                return commaCount + 1;
            }
        }

        /// <summary>
        /// Compares the pattern, ignoring case, with the characters that follow position start. For
        /// example, for "public sub" with start 0, characters 1 to 9 are checked against "ublic
        /// Sub".
        /// </summary>
        private static bool IsNextString(string str, int start, string pattern)
        {
            for (int i = start + 1; i <= start + pattern.Length; i++)
            {
                if (i >= str.Length || char.ToLower(str[i]) != char.ToLower(pattern[i - start - 1]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断一个标准模块是否存在
        /// </summary>
        /// <param name="vbproject"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsStandardModuleExist(VBProject vbproject, string name)
        {
            // Matches the name ignoring case, but only among components of the standard module
            // type.
            foreach (VBComponent comp in vbproject.VBComponents)
            {
                if (comp.Type == vbext_ComponentType.vbext_ct_StdModule && comp.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
