/*
 * One token of a formula, and after CreateExpressionTree one node of its tree: its kind, opcode
 * and text, its parent, and its children in MetaNodes[0 .. Top-1] (a function takes at most six
 * arguments, a binary operator two, a bracket or unary sign one).
 */
namespace Lorroro.Expression
{
    public class MetaNode
    {
        public const int MaxChildren = 6;

        private string _text;

        public MetaNodeType Type { get; set; }

        public MetaKeyWordType KeyWord { get; set; }

        /// <summary>
        /// The token as evaluated: a number, a function or constant name (without '#'), or the
        /// operator or bracket character.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// The token as written back by GetAdjustedFormula; only '#' constants set it, the others
        /// read as their Value.
        /// </summary>
        public string Text
        {
            get => _text ?? Value;
            set => _text = value;
        }

        public MetaNode Parent { get; set; }

        public MetaNode[] MetaNodes { get; set; } = new MetaNode[MaxChildren];

        /// <summary>Number of children in MetaNodes.</summary>
        public int Top { get; set; }
    }
}
