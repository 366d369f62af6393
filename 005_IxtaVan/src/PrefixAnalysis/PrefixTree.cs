/*
 * Finds the most frequent prefix of at least three characters in a set of strings by building a
 * character trie. FindMostFrequentPrefix walks each string down from a fresh root, creates missing
 * children with AddChild, increments the Count of each node it visits and keeps the best node seen
 * so far. The caller then rebuilds the prefix text from that node with ToString, which climbs the
 * parent links.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 字典树，是以字符串数组中每一个字符串的每个字符为节点构建树。
/// 如果一个字符串数组中的字符串出现共同前缀，则共用前缀构成的字典树
/// 一样。而紧随共同前缀之后的字符进行区分。字典树根节点的值为' * '。
/// </summary>
namespace PrefixAnalysis
{

    internal class PrefixTree
    {
        // 很简单实现的字典树
        public class TrieNode
        {
            //指向字符节点的指针容器
            private Dictionary<char, TrieNode> children;
            //父节点
            public TrieNode parent;
            //自身包含的字符
            public readonly char Symbol;
            //字符权值累计――每遍历一个字符就加一
            public int Count;
            //节点深度，根节点为0
            public int Depth;

            public override string ToString()
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();

                // Climbing the parent links yields the characters in reverse, so they are stacked
                // and then popped to restore the order. The loop stops at Depth 0, so the root's
                // '*' is never included and the root itself prints as an empty string; for
                // example, node c under a→b pushes c, b, a and pops "abc".
                Stack<char> stack = new Stack<char>();

                //从自身向上依次压栈，直到根节点
                for (TrieNode node = this; node !=null && node.Depth != 0; 
                                         node = node.parent)
                {
                    stack.Push(node.Symbol);
                }

                //生成字符串
                while (stack.Count != 0)
                {
                    builder.Append(stack.Pop());
                }
                return builder.ToString();
            }

            //在自身的指针容器中创建新的子节点
            public TrieNode AddChild(char symbol)
            {
                // The dictionary is created lazily on the first child. AddChild must only be
                // called for a symbol that is not already present, because Dictionary.Add throws
                // on a duplicate key, which is why the caller tries GetChild first.
                if(children==null)
                    children=new Dictionary<char, TrieNode>();
                TrieNode child=new TrieNode(this, symbol){Depth=Depth+1};
                children.Add(symbol, child);
                return child;
            }

            //查找子节点是否存在，如果存在则返回值为symbol的子节点
            public TrieNode GetChild(char symbol)
            {
                if (children == null) return null;
                if (children.ContainsKey(symbol)) return children[symbol];
                return null;
            }

            public TrieNode(TrieNode parentNode, char symbol)
            {
                //节点自身价值归零
                Count=0;
                //依赖父节点
                parent = parentNode;
                //节点内容
                Symbol=symbol;
            }

            //字典树的根节点
            public static TrieNode CreateRoot()
            {
                return new TrieNode(null, '*'){Depth=0 //在字典树中认列根节点为0
                };
            }
        }
        //查找字符串容器中出现次数最多且长度不小于3的前缀
        public static TrieNode FindMostFrequentPrefix(IEnumerable<string> words)
        {
            //以根节点为最长前缀
            TrieNode root = TrieNode.CreateRoot();
            //返回值，以根节点为最长前缀
            TrieNode result = root;

            // An empty sequence, or one where every string is shorter than three characters,
            // leaves result at the root, whose ToString is empty.
            foreach (string word in words)
            {
                //在字典树中已存在的节点
                TrieNode current = root;
 
                foreach (var symbol in word)
                {
                    // Counts never grow going down one path, and the <= test lets an equal count
                    // replace the current best, so a tie goes to the deeper node or the later
                    // word. With "abcd" and "abce", the first word ends with d (count 1); in the
                    // second word c reaches count 2 and wins, giving "abc".
                    TrieNode child = current.GetChild(symbol);
                    //查找是根节点下的字符节点是否存在，如果不存在
                    //则创建新的指向字符节点的指针实例，并返回该实例
                    if (child == null) child = current.AddChild(symbol);
                    //节点累计加一
                    child.Count++;
                    //返回权值最高且深度大于等于3的字符
                    if (result.Count <= child.Count && child.Depth >= 3)
                        result = child;
                    current = child;
                }
            }

            return result;
        }
        
    }
}
