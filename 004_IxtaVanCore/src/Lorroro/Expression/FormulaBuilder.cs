/*
 * Turns a formula string into a checked token list, then a tree, then a double.
 * CreateExpressionMetaGroup scans characters into MetaNode tokens. CheckExpressionMataGroupSynax
 * walks the tokens once and reports the index of the first bad one; on the way it decides whether
 * each + and - is unary, gives each function name its parameter count, and tracks open brackets on
 * a small static stack. CreateExpressionTree then links those same token objects into a tree by
 * climbing Parent links, and CalcExpressionTree evaluates the tree recursively.
 * CalculateExpression runs these steps in order and builds the tree only after the check passes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Lorroro.Expression
{
    public static class FormulaBuilder
    {
        /// <summary>
        /// Error position meaning the formula passed the check. Any other output is a token index,
        /// or -2 for an empty token list.
        /// </summary>
        public const int ValidPos = -1;

        private static Stack<int> _paraStack = new Stack<int>();//抛弃
        /// <summary>
        /// Stack of bracket counters for the syntax check. A plain '(' pushes 1, a function's '('
        /// pushes its parameter count, and a function with no parameters pushes -1. It holds at
        /// most STACK_SIZE pending brackets.
        /// </summary>
        private static int[] _paraArr = new int[STACK_SIZE];
        /// <summary>
        /// Index of the next free slot in _paraArr, so the top entry is _paraArr[_stkTop - 1]. The
        /// check sets it back to 0 before each run, so nothing carries over between formulas.
        /// </summary>
        private static int _stkTop = 0;//初始为0，值为0时非法
        /// <summary>
        /// Capacity of the bracket stack. WriteWithSpace also uses it as the number of ConsoleColor
        /// values when it picks colors.
        /// </summary>
        private const int STACK_SIZE = 16;

        /// <summary>
        /// 入栈
        /// </summary>
        /// <param name="num"></param>
        private static void StackPush(int num)
        {
            _paraArr[_stkTop++] = num;
        }

        /// <summary>
        /// 出栈
        /// </summary>
        /// <returns></returns>
        private static int StackPop()
        {
            return _paraArr[--_stkTop];
        }

        /// <summary>
        /// 栈是否为空
        /// </summary>
        /// <returns></returns>
        private static bool StackIsEmpty()
        {
            return _stkTop == 0;
        }

        /// <summary>
        /// 以数字开头的可能
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="index"></param>
        /// <param name="length"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private static MetaNode StartFromNumber(string exp, int index, int length, out int pos)
        {
            // dotCount counts the dot characters in the run. dotFinal is 1 when the last character
            // taken was a dot, which is how a trailing dot is told apart from an inner one.
            int dotCount = 0;
            int dotFinal = 0;

            pos = index;

            // Takes only ASCII digits and the two dot characters. It stops at the first other
            // character, which is left for the next token.
            while (pos < length)
            {
                char ch = exp[pos];

                if (ch <= '9' && ch >= '0')
                {
                    pos++;
                    dotFinal = 0;
                }
                else if (IsDot(ch))
                {
                    pos++;
                    dotCount++;
                    dotFinal = 1;
                }
                else
                    break;
            }

            MetaNode node = new MetaNode()
            {
                MetaNodes = null,
                KeyWord = MetaKeyWordType.None,
                Type = MetaNodeType.ValueNum
            };

            // Examples: '12' is kept as it is; '3。5' has one inner dot and becomes '3.5' for
            // double.Parse; '3.' (trailing dot) and '1.2.3' (two dots) become Error nodes that
            // keep their raw text.
            if (dotCount == 0)
            {
                node.Value = exp.Substring(index, pos - index);
            }
            else if (dotCount == 1 && dotFinal == 0)
            {
                node.Value = exp.Substring(index, pos - index).Replace('。', '.');
            }
            else
            {
                node.Value = exp.Substring(index, pos - index);
                node.Type = MetaNodeType.Error;
            }

            return node;
        }

        /// <summary>
        /// 识别各种类型的小数点
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        public static bool IsDot(char ch)
        {
            if (ch == '.')
                return true;
            if (ch == '。')
                return true;

            return false;
        }

        /// <summary>
        /// The bracket and comma tests accept both ASCII and full-width forms, so '（1，2）' scans the
        /// same as '(1,2)'.
        /// </summary>
        public static bool IsLeftBrackets(char ch)
        {
            if (ch == '(')
                return true;

            if (ch == '（')
                return true;

            return false;
        }

        public static bool IsRightBrackets(char ch)
        {
            if (ch == ')')
                return true;

            if (ch == '）')
                return true;

            return false;
        }

        public static bool IsComma(char ch)
        {
            if (ch == ',')
                return true;

            if (ch == '，')
                return true;

            return false;
        }

        private static MetaNode StartFromAlpha(string exp, int index, int length, out int pos)
        {
            // Starts one past index because the caller has already seen a letter there.
            // isPureLetter turns false on any digit or underscore.
            bool isPureLetter = true;
            pos = index + 1;

            while (pos < length)
            {
                char ch = exp[pos];

                // char.IsNumber and char.IsLetter cover all of Unicode, so CJK letters continue a
                // name just as ASCII letters do.
                if (char.IsNumber(ch))
                {
                    pos++;
                    isPureLetter = false;
                }
                else if (char.IsLetter(ch))
                {
                    pos++;
                }
                else if (ch == '_')
                {
                    pos++;
                    isPureLetter = false;
                }
                else
                    break;
            }

            MetaNode node = new MetaNode();

            // A name with a digit or underscore, or longer than five characters, becomes a custom
            // function; for example, 'log10' and 'average' both land here. Either way the token is
            // a Function, and its name is checked against the FunctionCatalog later.
            if (!isPureLetter || pos - index > 5)//函数名或自定义名
            {
                node.KeyWord = MetaKeyWordType.custom;
                node.Type = MetaNodeType.Function;
                node.Value = exp.Substring(index, pos - index);
            }
            else
            {
                int len = pos - index;

                // Only the exact words 'e' and 'pi', in any case, become built-in constants. 'Pi2'
                // has a digit, so it takes the custom branch above instead.
                if (len == 1 && char.ToLower(exp[index]) == 'e')
                {
                    node.Type = MetaNodeType.ValueConst;
                    node.KeyWord = MetaKeyWordType.E;
                    node.Value = "E";
                }
                else if (len == 2
                    && char.ToLower(exp[index]) == 'p' && char.ToLower(exp[index + 1]) == 'i')
                {
                    node.Type = MetaNodeType.ValueConst;
                    node.KeyWord = MetaKeyWordType.PI;
                    node.Value = "PI";
                }//以上是特殊的字符
                else
                {
                    // Other short pure-letter names, such as 'sin' or 'sqrt', are left as Unknown
                    // functions; the catalog lookup in the check settles them.
                    node.Type = MetaNodeType.Function;
                    node.KeyWord = MetaKeyWordType.Unknown;
                    node.Value = exp.Substring(index, pos - index);
                }
            }

            return node;
        }

        private static MetaNode StartFromSystemConstSign(string exp, int index, int length, out int pos)
        {
            // The caller passes the index just after '#', so every character of the name gets
            // the letter/digit/underscore test, and a '#' with no name gives an empty one.
            pos = index;//跳过#开始位置

            while (pos < length)
            {
                char ch = exp[pos];

                if (char.IsNumber(ch))
                {
                    pos++;
                }
                else if (char.IsLetter(ch))
                {
                    pos++;
                }
                else if (ch == '_')
                {
                    pos++;
                }
                else
                    break;
            }

            MetaNode node = new MetaNode();
            // Value holds the name without '#' and is the key for the SystemConstCatalog lookup.
            // Text puts the '#' back for GetAdjustedFormula.
            string str = exp.Substring(index, pos - index);

            node.Type = MetaNodeType.ValueConst;
            node.KeyWord = MetaKeyWordType.SysConst;
            node.Value = str;
            node.Text = "#" + str;

            return node;
        }

        private static MetaNode StartFromOperator(string exp, int index, int length, out int pos)
        {
            char ch = exp[index];

            MetaNode node = new MetaNode();

            node.Type = MetaNodeType.Operator;

            // '+' and '-' stay as plain Operator because they may be signs; the syntax check later
            // decides unary or binary from the token before them. '*', '/', '^' and '%' are always
            // binary. StartFromOtherChar only sends these six characters here, so the final else
            // is not reached from that path.
            if (ch == '+')
            {
                node.Value = "+";
                node.Type = MetaNodeType.Operator;
                node.KeyWord = MetaKeyWordType.Add;
            }
            else if (ch == '-')
            {
                node.Value = "-";
                node.Type = MetaNodeType.Operator;
                node.KeyWord = MetaKeyWordType.Sub;
            }
            else if (ch == '*')
            {
                node.Value = "*";
                node.Type = MetaNodeType.OperatorBinary;
                node.KeyWord = MetaKeyWordType.Mul;
            }
            else if (ch == '/')
            {
                node.Value = "/";
                node.Type = MetaNodeType.OperatorBinary;
                node.KeyWord = MetaKeyWordType.Div;
            }
            else if (ch == '^')
            {
                node.Value = "^";
                node.Type = MetaNodeType.OperatorBinary;
                node.KeyWord = MetaKeyWordType.Pow;
            }
            else if (ch == '%')
            {
                node.Value = "%";
                node.Type = MetaNodeType.OperatorBinary;
                node.KeyWord = MetaKeyWordType.Mod;
            }
            else
                throw new Exception("符号解析错误。");

            // Operators are always one character long, so the scan moves on by exactly one.
            pos = index + 1;

            return node;
        }

        private static MetaNode StartFromOtherChar(string exp, int index, int length, out int pos)
        {
            char ch = exp[index];//不会出现字符串结束符情况


            // A leading dot starts a number; for example, '.5' is kept by StartFromNumber as '.5'.
            if (IsDot(ch))
            {
                return StartFromNumber(exp, index, length, out pos);
            }
            else if (ch == '+' || ch == '-' || ch == '*' || ch == '/' || ch == '^' || ch == '%')
            {
                return StartFromOperator(exp, index, length, out pos);
            }
            else if (IsLeftBrackets(ch))//左右小括号
            {
                // Brackets and commas share the Empty type and differ only by KeyWord. The check
                // and the tree builder test KeyWord to tell them apart.
                MetaNode node = new MetaNode();
                node.Value = "(";
                node.Type = MetaNodeType.Empty;
                node.KeyWord = MetaKeyWordType.StartOfSpace;
                pos = index + 1;
                return node;
            }
            else if (IsRightBrackets(ch))
            {
                MetaNode node = new MetaNode();
                node.Value = ")";
                node.Type = MetaNodeType.Empty;
                node.KeyWord = MetaKeyWordType.EndOfSpace;
                pos = index + 1;
                return node;
            }
            else if (ch == ' ')//空格
            {
                // Only the plain space is skipped. Returning null tells CreateExpressionMetaGroup
                // to add nothing. Tabs and other whitespace fall through to the Error branch.
                pos = index + 1;
                return null;
            }
            else if (ch == '$')//变量
            {
                // '$' is the single variable; every '$' evaluates to the varValue passed to
                // CalcExpressionTree.
                MetaNode node = new MetaNode();
                node.Value = "$";
                node.Type = MetaNodeType.ValueVar;
                pos = index + 1;
                return node;
            }
            else if (IsComma(ch))
            {
                MetaNode node = new MetaNode();
                node.Value = ",";
                node.Type = MetaNodeType.Empty;
                node.KeyWord = MetaKeyWordType.SplitOfSpace;
                pos = index + 1;
                return node;
            }
            else if (ch == '#')
            {
                return StartFromSystemConstSign(exp, index + 1, length, out pos);
            }
            else//异常
            {
                // Any other character becomes a one-character Error token rather than stopping the
                // scan, so the check can report where it is.
                MetaNode node = new MetaNode();
                node.Value = ch.ToString();
                node.Type = MetaNodeType.Error;
                pos = index + 1;
                return node;
            }
        }
        private static MetaNode GetMetaNode(string exp, int index, int length, out int pos)
        {
            char ch = exp[index];//不会出现字符串结束符情况

            // Dispatches on the first character. The scanner it calls sets pos to just past the
            // token it read, which is how the caller moves forward. Only ASCII digits start a
            // number, as they are all StartFromNumber takes; other digits become Error tokens.
            if (ch <= '9' && ch >= '0')
                return StartFromNumber(exp, index, length, out pos);
            else if (char.IsLetter(ch))
                return StartFromAlpha(exp, index, length, out pos);
            else
                return StartFromOtherChar(exp, index, length, out pos);
        }

        /// <summary>
        /// 从最原始的字符串拆分为字符节点组
        /// </summary>
        /// <param name="exp">可能有中文符号数值什么的</param>
        /// <returns></returns>
        public static List<MetaNode> CreateExpressionMetaGroup(string exp)
        {
            // Blank input gives null rather than an empty list, and CheckExpressionMataGroupSynax
            // reports null as error position 0.
            if (string.IsNullOrWhiteSpace(exp))
                return null;

            int index = 0;
            int length = exp.Length;
            MetaNode node = null;

            List<MetaNode> list = new List<MetaNode>();

            while (index < length)
            {
                // index is passed in and then overwritten through out, so it moves to the
                // character after the token just read.
                node = GetMetaNode(exp, index, length, out index);

                if (node != null)
                    list.Add(node);
            }

            return list;
        }

        /// <summary>
        /// 检查公式是否有误，将连续及全局错误类型转到节点中
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="functionDic"></param>
        /// <param name="systemConstDic"></param>
        /// <returns>返回错误属性ValidPos(-1)、EmptyError(-2)或其他错误位置Pos</returns>
        public static void CheckExpressionMataGroupSynax(List<MetaNode> nodes, FunctionCatalog functionDic, SystemConstCatalog systemConstDic, out int errPos)
        {
            // Null tokens (blank input) give position 0 and an empty list gives -2. Otherwise the
            // output is ValidPos or the index of the offending token.
            if (nodes == null)
            {
                errPos = 0;
                return;
            }

            // The bracket stack is static and shared, so it is cleared here before each run.
            _stkTop = 0;
            MetaNode node, prevNode;
            int count = nodes.Count;
            errPos = ValidPos;

            if (nodes.Count == 0)
            {
                errPos = -2;
                return;
            }

            //Push操作的对象一般来说是数，通常其为int4~不用Stack

            //检查第一个
            node = nodes[0];

            // The first token has no token before it, so it gets its own rules. A leading + or -
            // is made unary. A binary operator, ')' or ',' is an error. A function name or '#'
            // constant must be in its catalog, and '(' opens a plain group.
            if (node.Type == MetaNodeType.Error)
            {
                errPos = 0;
                return;
            }
            else if (node.Type == MetaNodeType.Operator)
            {
                node.Type = MetaNodeType.OperatorSingle;
            }
            else if (node.Type == MetaNodeType.OperatorBinary)
            {
                node.Type = MetaNodeType.Error;
                errPos = 0;
                return;
            }
            else if (node.KeyWord == MetaKeyWordType.EndOfSpace)
            {
                node.Type = MetaNodeType.Error;
                errPos = 0;
                return;
            }
            else if (node.KeyWord == MetaKeyWordType.SplitOfSpace)
            {
                node.Type = MetaNodeType.Error;
                errPos = 0;
                return;
            }
            else if (node.Type.HasFlag(MetaNodeType.Function))
            {
                if (!functionDic.ContainsKey(node.Value))
                {
                    node.Type = MetaNodeType.Error;
                    errPos = 0;
                    return;
                }
                // The function's type is shifted by the catalog's parameter count; for example, a
                // two-parameter name gets Function + 2. Later steps subtract Function to get that
                // count back.
                node.Type = MetaNodeType.Function + functionDic[node.Value].ParameterCount;
            }
            else if (node.Type == MetaNodeType.ValueConst)
            {
                if (node.KeyWord == MetaKeyWordType.SysConst)
                {
                    if (!systemConstDic.ContainsKey(node.Value))
                    {
                        node.Type = MetaNodeType.Error;
                        errPos = 0;
                        return;
                    }
                }
            }
            else if (node.Type == MetaNodeType.Empty)
            {
                if (node.KeyWord == MetaKeyWordType.StartOfSpace)
                {
                    // A plain bracket pushes 1, meaning it must close after exactly one expression
                    // with no commas.
                    _paraArr[_stkTop++] = 1;
                }
                else if (node.KeyWord == MetaKeyWordType.SplitOfSpace)
                {
                    node.Type = MetaNodeType.Error;
                    errPos = 0;
                    return;
                }
                else if (node.KeyWord == MetaKeyWordType.EndOfSpace)
                {
                    node.Type = MetaNodeType.Error;
                    errPos = 0;
                    return;
                }
            }

            //检查第二个以后的
            for (int i = 1; i < count; i++)
            {
                // Each later token is judged only against the token before it, plus the bracket
                // stack for '(', ',' and ')'.
                node = nodes[i];

                if (node.Type == MetaNodeType.Error)
                {
                    errPos = i;
                    return;
                }

                prevNode = nodes[i - 1];

                // A value may not follow another value, a ')' or a function name, so '2 3', '(1)2'
                // and 'sin 2' all fail here. There is no implied multiplication.
                if (node.Type.HasFlag(MetaNodeType.Value))
                {
                    if (prevNode.Type.HasFlag(MetaNodeType.Value) ||
                        prevNode.KeyWord == MetaKeyWordType.EndOfSpace ||
                        prevNode.Type.HasFlag(MetaNodeType.Function))
                    {
                        node.Type = MetaNodeType.Error;
                        errPos = i;
                        return;
                    }
                    else//幸好现在只有数
                    {
                        if (node.Type == MetaNodeType.ValueConst)
                        {
                            if (node.KeyWord == MetaKeyWordType.SysConst)
                            {
                                if (!systemConstDic.ContainsKey(node.Value))
                                {
                                    node.Type = MetaNodeType.Error;
                                    errPos = i;
                                    return;
                                }
                            }
                        }
                    }
                }
                else if (node.Type.HasFlag(MetaNodeType.Operator))
                {
                    // A + or - after an operator, '(', ',' or function name is a sign, like the
                    // '-' in '2*-3'. After a value or ')' it is binary, as in '2-3'.
                    if (node.Type == MetaNodeType.Operator)
                    {
                        if (prevNode.Type.HasFlag(MetaNodeType.Operator) ||
                            prevNode.KeyWord == MetaKeyWordType.StartOfSpace ||
                            prevNode.KeyWord == MetaKeyWordType.SplitOfSpace ||
                            prevNode.Type.HasFlag(MetaNodeType.Function))
                        {
                            node.Type = MetaNodeType.OperatorSingle;
                        }
                        else
                        {
                            node.Type = MetaNodeType.OperatorBinary;
                        }
                    }
                    else if (node.Type == MetaNodeType.OperatorBinary)
                    {
                        // '*', '/', '^' and '%' need a left operand, so they fail after an
                        // operator, '(', ',' or function name; for example, '2+*3' fails here.
                        if (prevNode.Type.HasFlag(MetaNodeType.Operator) ||
                            prevNode.KeyWord == MetaKeyWordType.StartOfSpace ||
                            prevNode.KeyWord == MetaKeyWordType.SplitOfSpace ||
                            prevNode.Type.HasFlag(MetaNodeType.Function))
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                    }
                    else
                    {
                        if (prevNode.Type.HasFlag(MetaNodeType.Value) ||
                            prevNode.KeyWord == MetaKeyWordType.EndOfSpace ||
                            prevNode.Type.HasFlag(MetaNodeType.Function))
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                    }
                }
                else if (node.Type.HasFlag(MetaNodeType.Function))
                {
                    // A function name may not follow a value or ')', and it must be in the
                    // catalog. Its type then carries its parameter count, as for the first token.
                    if (prevNode.Type.HasFlag(MetaNodeType.Value) ||
                        prevNode.KeyWord == MetaKeyWordType.EndOfSpace ||
                        !functionDic.ContainsKey(node.Value))
                    {
                        node.Type = MetaNodeType.Error;
                        errPos = i;
                        return;
                    }

                    node.Type = MetaNodeType.Function + functionDic[node.Value].ParameterCount;
                }
                else if (node.Type == MetaNodeType.Empty)
                {
                    if (node.KeyWord == MetaKeyWordType.StartOfSpace)
                    {
                        // '(' is allowed only after a function name, an operator, '(' or ','.
                        // After a value or ')' it is an error.
                        if (!prevNode.Type.HasFlag(MetaNodeType.Function) &&//把函数数量存起来
                            !prevNode.Type.HasFlag(MetaNodeType.Operator) &&
                            prevNode.KeyWord != MetaKeyWordType.StartOfSpace &&
                            prevNode.KeyWord != MetaKeyWordType.SplitOfSpace)
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                        if (prevNode.Type.HasFlag(MetaNodeType.Function))
                        {
                            // pc is the parameter count stored in the function's type. Counts
                            // above 6 are rejected because CalcExpressionTree passes exactly six
                            // arguments. The error goes on the function name, at i - 1.
                            int pc = prevNode.Type - MetaNodeType.Function;
                            if (pc > 6)
                            {
                                prevNode.Type = MetaNodeType.Error;
                                errPos = i - 1;
                                return;
                            }
                            // The pushed value is the number of arguments still expected. Each ','
                            // lowers it by one, and ')' accepts only 1.
                            if (pc >= 1)
                            {
                                _paraArr[_stkTop++] = pc;
                            }
                            else if (pc == 0)
                            {
                                _paraArr[_stkTop++] = -1;
                            }
                            else
                            {
                                prevNode.Type = MetaNodeType.Error;
                                errPos = i - 1;
                                return;
                            }
                        }
                        else//小括号
                        {
                            _paraArr[_stkTop++] = 1;
                        }
                    }
                    else if (node.KeyWord == MetaKeyWordType.SplitOfSpace)
                    {
                        // A comma needs a finished argument before it and an open bracket around
                        // it. '5,2' has no bracket open, so it fails on the _stkTop == 0 test.
                        if (prevNode.Type.HasFlag(MetaNodeType.Function) ||//ex;sin(5,2*(3,4)
                            prevNode.Type.HasFlag(MetaNodeType.Operator) ||
                            prevNode.KeyWord == MetaKeyWordType.SplitOfSpace ||
                            prevNode.KeyWord == MetaKeyWordType.StartOfSpace ||
                            _stkTop == 0)//用,解决了,(...)的问题
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                        else
                        {
                            if (_stkTop == 0)
                            {
                                node.Type = MetaNodeType.Error;
                                errPos = i;
                                return;
                            }
                            // One more argument is used up. For a two-parameter function, '('
                            // pushed 2 and this comma leaves 1, ready for the closing bracket.
                            _paraArr[_stkTop - 1]--;//函数方括号的数量，用以匹配下一个)
                        }
                    }
                    else if (node.KeyWord == MetaKeyWordType.EndOfSpace)
                    {
                        // ')' may not follow a function name, an operator or a comma, so 'sin(1,)'
                        // and '(2+)' fail here.
                        if (prevNode.Type.HasFlag(MetaNodeType.Function) ||//5,2*3,4逗号不能在括号前面
                            prevNode.Type.HasFlag(MetaNodeType.Operator) ||
                            prevNode.KeyWord == MetaKeyWordType.SplitOfSpace)
                        //用,解决了,(...)的问题
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                        // An empty stack means there are more closing brackets than opening ones,
                        // as in '1)'.
                        if (_stkTop == 0)
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                        // Only a popped 1 after a non-empty group passes. For a two-parameter max,
                        // 'max(3,4)' pushes 2, the comma makes it 1, and ')' passes. 'max(3)' pops
                        // 2 and '(3,4)' pops 0, so both are errors. '()' pops 1 but follows '('
                        // directly and fails.
                        int parenCount = _paraArr[--_stkTop];
                        if (parenCount == -1 && prevNode.KeyWord != MetaKeyWordType.StartOfSpace)//,,前面是空参
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                        else if (parenCount == 1)
                        {
                            if (prevNode.KeyWord == MetaKeyWordType.StartOfSpace)
                            {
                                node.Type = MetaNodeType.Error;
                                errPos = i;
                                return;
                            }
                        }
                        else//0和-1在小括号后，n在逗号后
                        {
                            node.Type = MetaNodeType.Error;
                            errPos = i;
                            return;
                        }
                    }
                }
            }

            // After the last token, any unclosed bracket, or a trailing function name or operator
            // as in '2+' or '(1', puts the error on the last token.
            if (_stkTop != 0 || //我删的括号太多
                nodes[count - 1].Type.HasFlag(MetaNodeType.Function) || //函数名后面跟着其他符号
                nodes[count - 1].Type.HasFlag(MetaNodeType.Operator))//跟符号的还会不少
            {
                errPos = count - 1;
            }
        }

        /// <summary>
        /// Prints the tokens on one line, alternating yellow and green so neighbouring tokens can
        /// be told apart. Error tokens and the token at errPos get a red background. The list must
        /// not be null.
        /// </summary>
        internal static void ShowExpressionMetaGroup(List<MetaNode> list, int errPos)
        {
            int count = list.Count;

            for (int i = 0; i < count; i++)
            {
                MetaNode node = list[i];

                if (i % 2 == 0)
                {
                    Console.ForegroundColor = ConsoleColor.Yellow;
                }
                else
                    Console.ForegroundColor = ConsoleColor.Green;

                if (node.Type == MetaNodeType.Error || i == errPos)
                {
                    Console.BackgroundColor = ConsoleColor.Red;
                }

                Console.Write(node.Value);

                // Colors are reset after a token only when its type is Error. Otherwise the red
                // background set for errPos carries on to the following tokens until the final
                // reset.
                if (node.Type == MetaNodeType.Error)
                    Console.ResetColor();

                // No space follows a function name, so 'sin' prints joined to its '('.
                if (!node.Type.HasFlag(MetaNodeType.Function))//是自己有空格，还是别人有空格
                    Console.Write(" ");
            }

            Console.ResetColor();

            Console.WriteLine();
        }

        private static bool IsAddOrSub(MetaNode node)
        {
            return node.Type == MetaNodeType.OperatorBinary && (node.KeyWord == MetaKeyWordType.Add || node.KeyWord == MetaKeyWordType.Sub);
        }

        private static bool IsMulOrDivOrMod(MetaNode node)
        {
            return (node.KeyWord == MetaKeyWordType.Mul || node.KeyWord == MetaKeyWordType.Div
                || node.KeyWord == MetaKeyWordType.Mod);
        }

        private static bool IsPower(MetaNode node)
        {
            return node.KeyWord == MetaKeyWordType.Pow;
        }

        /// <summary>
        /// 判断nodeA是否比nodeB高
        /// </summary>
        /// <param name="nodeA"></param>
        /// <param name="nodeB"></param>
        /// <returns></returns>
        private static bool IsHigher(MetaNode nodeA, MetaNode nodeB)
        {
            // Decides whether the climb in BackToEqualLevel stops at ancestor nodeA for the
            // incoming nodeB. An incoming comma stops at the nearest function, so the next
            // argument joins that function.
            if (nodeB.KeyWord == MetaKeyWordType.SplitOfSpace)
            {
                return nodeA.Type.HasFlag(MetaNodeType.Function);//  5,a+4
            }
            else if (nodeB.KeyWord == MetaKeyWordType.EndOfSpace)
            {
                // ')' stops at the nearest '(' node or function. A function stands in for its own
                // bracket, which the tree builder skips.
                return (nodeA.KeyWord == MetaKeyWordType.StartOfSpace ||
                    nodeA.Type.HasFlag(MetaNodeType.Function));
            }
            else if (nodeB.KeyWord == MetaKeyWordType.Pow //中括号的设计就行，因为前后看的括号不用平局了
                || ((nodeA.KeyWord == MetaKeyWordType.Add || nodeA.KeyWord == MetaKeyWordType.Sub) && !IsAddOrSub(nodeB))
                || nodeA.Type == MetaNodeType.Empty || nodeA.Type.HasFlag(MetaNodeType.Function))
                return true;
            else
                return false;
        }

        private static MetaNode BackToEqualLevel(MetaNode node, MetaNode newnode)
        {
            // The climb starts at the parent because node is the item just finished, a value or a
            // closed group. After 'sin(1)', a ',' must reach the enclosing function, not sin
            // itself. The method returns the first ancestor where IsHigher holds, or newnode if
            // none does; for a binary operator, the Empty root always ends the climb.
            node = node.Parent;//直接返回 本来就是平的 下一个比它低的 在更上面？

            while (node != null)
            {
                if (IsHigher(node, newnode))
                {
                    return node;
                }

                node = node.Parent;
            }

            return newnode;
        }

        public static MetaNode CreateExpressionTree(List<MetaNode> list)
        {
            // Builds the tree in one left-to-right pass over a list that passed the check. node is
            // the insertion point, taken each step from the previous newnode, so the token just
            // handled, or the node a climb returned, is where the next token attaches. The tree is
            // made of the list's own node objects, and this method changes their Parent, MetaNodes
            // and Top.
            int count = list.Count;
            // The root is an Empty node like a bracket; CalcExpressionTree evaluates its first
            // child.
            MetaNode root = new MetaNode() { Type = MetaNodeType.Empty };
            MetaNode node = root;//指针
            MetaNode newnode = node;

            for (int i = 0; i < count; i++)
            {
                node = newnode;
                newnode = list[i];

                if (newnode.Type.HasFlag(MetaNodeType.Value))
                {
                    // Values are leaves appended to the current node, for example as the right
                    // operand of a binary operator or as an argument of a function.
                    newnode.Parent = node;
                    node.MetaNodes[node.Top++] = newnode;
                }
                else if (newnode.Type == MetaNodeType.OperatorBinary)
                {
                    // The operator takes the last child of the node where the climb stopped as its
                    // left operand, and replaces that child there. In '2+3*4', '*' stops at '+',
                    // takes 3, and becomes the second child of '+'; the next value, 4, then
                    // attaches to '*'.
                    node = BackToEqualLevel(node, newnode);
                    MetaNode temp = node.MetaNodes[node.Top - 1];

                    newnode.MetaNodes[newnode.Top++] = temp;
                    temp.Parent = newnode;
                    newnode.Parent = node;
                    node.MetaNodes[node.Top - 1] = newnode;
                }
                else if (newnode.Type.HasFlag(MetaNodeType.Function))
                {
                    newnode.Parent = node;
                    node.MetaNodes[node.Top++] = newnode;
                    // The '(' after a function name is skipped, since the function node itself
                    // acts as the open group and receives the arguments.
                    i++;//跳过下一个空括号
                }
                else if (newnode.Type == MetaNodeType.OperatorSingle)
                {
                    // A unary sign becomes the next insertion point, so the value after it becomes
                    // its only child; '-2*3' ends up as -(2*3).
                    newnode.Parent = node;
                    node.MetaNodes[node.Top++] = newnode;
                }
                else if (newnode.KeyWord == MetaKeyWordType.StartOfSpace)
                {
                    // A plain '(' is kept as an Empty node, and the group's contents attach
                    // beneath it.
                    newnode.Parent = node;
                    node.MetaNodes[node.Top++] = newnode;
                }
                else if (newnode.KeyWord == MetaKeyWordType.EndOfSpace)
                {
                    // ')' moves the insertion point up to its '(' or function, so an operator
                    // after it takes the whole group as its left operand; '(2+3)*4' gives (2+3)*4
                    // = 20.
                    newnode = BackToEqualLevel(node, newnode);
                }
                else if (newnode.KeyWord == MetaKeyWordType.SplitOfSpace)
                {
                    // ',' moves back up to the enclosing function, so the next argument is
                    // appended as its next child.
                    newnode = BackToEqualLevel(node, newnode);
                }
            }

            return root;
        }

        /// <summary>
        /// 执行表达式
        /// </summary>
        /// <param name="node"></param>
        /// <param name="functionDic"></param>
        /// <param name="systemConstDic"></param>
        /// <param name="varValue"></param>
        /// <returns>计算结果，发生任何错误时返回NaN</returns>
        public static double CalcExpressionTree(MetaNode node, FunctionCatalog functionDic, SystemConstCatalog systemConstDic, double varValue = 0.0)
        {
            // Evaluates the tree recursively. Each failure it detects gives NaN, and NaN from a
            // child is passed straight up.
            if (node == null)
                return double.NaN;

            // The root and plain brackets have one child, the expression of the group.
            if (node.Type == MetaNodeType.Empty)//root 括号[固定参数]
            {
                return CalcExpressionTree(node.MetaNodes[0], functionDic, systemConstDic, varValue);//只有一个节点
            }
            else if (node.Type.HasFlag(MetaNodeType.Function))//函数[可变参数]
            {
                // Slots beyond node.Top stay 0.0. The catalog function always gets six values, and
                // the check allows at most six parameters.
                double[] paraArr = new double[6];//参数数组

                for (int i = 0; i < node.Top; i++)
                {
                    paraArr[i] = CalcExpressionTree(node.MetaNodes[i], functionDic, systemConstDic, varValue);

                    if (double.IsNaN(paraArr[i]))//参数计算失败
                        return double.NaN;
                }

                return functionDic[node.Value].Func(paraArr[0], paraArr[1], paraArr[2], paraArr[3], paraArr[4], paraArr[5]);
            }
            else if (node.Type.HasFlag(MetaNodeType.Value))//数值，含变量
            {
                // StartFromNumber has already turned a full-width dot into '.'.
                if (node.Type == MetaNodeType.ValueNum)
                {
                    return double.Parse(node.Value, CultureInfo.InvariantCulture);
                }
                else if (node.Type == MetaNodeType.ValueVar)
                {
                    return varValue;
                }
                else if (node.Type == MetaNodeType.ValueConst)
                {
                    // A ValueConst with any other keyword matches none of these and falls through
                    // to the final NaN.
                    if (node.KeyWord == MetaKeyWordType.PI)
                        return Math.PI;
                    else if (node.KeyWord == MetaKeyWordType.E)
                        return Math.E;
                    else if (node.KeyWord == MetaKeyWordType.SysConst)
                        return systemConstDic.GetRecord(node.Value);
                }
            }
            else if (node.Type == MetaNodeType.OperatorBinary)//Binary三种，1_111-1122100
            {
                // Both sides are evaluated before the NaN test, so an error on either side gives
                // NaN.
                double d1 = CalcExpressionTree(node.MetaNodes[0], functionDic, systemConstDic, varValue);
                double d2 = CalcExpressionTree(node.MetaNodes[1], functionDic, systemConstDic, varValue);

                if (double.IsNaN(d1) || double.IsNaN(d2))
                    return double.NaN;

                if (node.KeyWord == MetaKeyWordType.Add)
                    return d1 + d2;
                else if (node.KeyWord == MetaKeyWordType.Sub)
                    return d1 - d2;
                else if (node.KeyWord == MetaKeyWordType.Mul)
                    return d1 * d2;
                else if (node.KeyWord == MetaKeyWordType.Div)
                {
                    // Division, and modulo below, by zero give NaN instead of infinity, so callers
                    // see a single failure value.
                    if (d2 == 0.0) return double.NaN;

                    return d1 / d2;
                }
                else if (node.KeyWord == MetaKeyWordType.Pow)
                {
                    // Math.Pow itself can return NaN; for example, a negative base with a
                    // fractional exponent, as in (-8)^(1/3).
                    return Math.Pow(d1, d2);
                }
                else if (node.KeyWord == MetaKeyWordType.Mod)
                {
                    if (d2 == 0.0) return double.NaN;

                    return d1 % d2;
                }
            }
            else if (node.Type == MetaNodeType.OperatorSingle)//Single两种，11_2100
            {
                double d = CalcExpressionTree(node.MetaNodes[0], functionDic, systemConstDic, varValue);
                // A unary '-' negates its operand, and a unary '+' leaves it unchanged.
                double flag = node.KeyWord == MetaKeyWordType.Sub ? -1 : 1;

                if (double.IsNaN(d))
                    return double.NaN;

                return flag * d;
            }

            // Reached by any node type not handled above.
            return double.NaN;
        }

        private static void WriteWithSpace(string str, int depth)
        {
            // Indents three spaces per depth level, then prints the text padded to four
            // characters, in colors that change with depth.
            for (int i = 0; i < depth; i++)
            {
                Console.Write("   ");
            }

            // STACK_SIZE is 16, the number of ConsoleColor values, so both casts always give a
            // valid color. At depth 0 this gives background 7 (Gray) and foreground 13 (Magenta).
            Console.BackgroundColor = (ConsoleColor)((depth + 7) % STACK_SIZE);
            Console.ForegroundColor = (ConsoleColor)((depth + 13) % STACK_SIZE);

            Console.Write("{0,-4}", str);

            Console.ResetColor();

            Console.WriteLine();
        }

        internal static void ShowExpressionTree(MetaNode node, int depth = 0)
        {
            // Prints the tree sideways, one node per line, indented by depth. A null node prints
            // nothing.
            if (node == null) return;

            if (node.Type == MetaNodeType.Empty)
            {
                WriteWithSpace("()", depth);
                ShowExpressionTree(node.MetaNodes[0], depth + 1);
            }
            else if (node.Type.HasFlag(MetaNodeType.Function))
            {
                // Arguments print two levels deeper, with a ', ' line one level deeper between
                // them.
                WriteWithSpace(node.Value + "()", depth);//没括号Type可能为0，也可能为8,
                for (int i = 0; i < node.Top; i++)
                {
                    if (i != 0) WriteWithSpace(", ", depth + 1);

                    ShowExpressionTree(node.MetaNodes[i], depth + 2);
                }
            }
            else if (node.Type.HasFlag(MetaNodeType.Value))
            {
                WriteWithSpace(node.Value, depth);
            }
            else if (node.Type == MetaNodeType.OperatorBinary)
            {
                // Binary operators print in order: the left operand, then the operator at its own
                // depth, then the right operand, so reading down follows the order of the formula.
                ShowExpressionTree(node.MetaNodes[0], depth + 1);
                WriteWithSpace(node.Value, depth);
                ShowExpressionTree(node.MetaNodes[1], depth + 1);
            }
            else if (node.Type == MetaNodeType.OperatorSingle)
            {
                WriteWithSpace(node.Value, depth);
                ShowExpressionTree(node.MetaNodes[0], depth + 1);
            }
        }

        /// <summary>
        /// 计算表达式（此处填充默认值）
        /// </summary>
        /// <param name="exp"></param>
        /// <param name="varValue"></param>
        /// <param name="functionDic"></param>
        /// <param name="systemConstDic"></param>
        /// <param name="metaNodes"></param>
        /// <param name="root"></param>
        /// <param name="result"></param>
        /// <param name="errPos"></param>
        public static void CalculateExpression(string exp, double varValue, FunctionCatalog functionDic, SystemConstCatalog systemConstDic, out List<MetaNode> metaNodes, out MetaNode root, out double result, out int errPos)
        {
            // Null catalogs fall back to the defaults, so callers may pass null.
            if (functionDic == null) functionDic = FunctionCatalog.DefaultFunctions;
            if (systemConstDic == null) systemConstDic = SystemConstCatalog.DefaultSystemConsts;

            // root and result keep these values when the check fails, so a result of 0.0 alone
            // does not mean success; callers must compare errPos with ValidPos.
            root = null;
            result = 0.0;

            metaNodes = CreateExpressionMetaGroup(exp);//No.1

            CheckExpressionMataGroupSynax(metaNodes, functionDic, systemConstDic, out errPos);//No.2

            // The tree is built only after a passing check, because CreateExpressionTree has no
            // branch for a + or - that the check has not yet marked unary or binary.
            if (errPos == ValidPos)
            {
                root = CreateExpressionTree(metaNodes);//No.3

                result = CalcExpressionTree(root, functionDic, systemConstDic, varValue);
            }
        }

        public static string GetAdjustedFormula(List<MetaNode> metaNodes)
        {
            // Rebuilds the formula from the tokens' Text with one space between tokens, except
            // after a function name, so a call stays joined to its '('. The list must not be null,
            // and blank input gives a null list.
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < metaNodes.Count; i++)
            {
                if (i != 0 &&
                    !metaNodes[i - 1].Type.HasFlag(MetaNodeType.Function))//不让函数名自带空格
                {
                    sb.Append(" ");
                }

                sb.Append(metaNodes[i].Text);
            }

            return sb.ToString();
        }
    }
}
