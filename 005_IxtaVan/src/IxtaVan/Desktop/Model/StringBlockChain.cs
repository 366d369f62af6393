/*
 * Models text as an ordered list of blocks, where fixed text, integers and floats each render
 * themselves through ToString. A StringBlockChain copies the blocks it is given, joins their
 * strings with no separator, and can be enumerated block by block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaVan.Desktop.Model
{
	/// <summary>
	/// 字符串基类
	/// </summary>
	public abstract class StringBaseBlock
	{
		/// <summary>
		/// 构造字符串片
		/// </summary>
		protected StringBaseBlock()
		{

		}
	}

	/// <summary>
	/// 字符表达的固定文本
	/// </summary>
	public class StringFixedTextBlock: StringBaseBlock
	{
		/// <summary>
		/// 表达固定文本的构造介面
		/// </summary>
		public StringFixedTextBlock(string fragment)
		{
			Fragment = fragment;
		}
		/// <summary>
		/// 代表文本
		/// </summary>
		public string Fragment { get; set; }
		/// <summary>
		/// 带入到字符串中
		/// </summary>
		public override string ToString()
		{
			// A null Fragment is allowed, and string.Join in the chain renders it as nothing.
			return Fragment;
		}
	}

	/// <summary>
	/// 字符串描述整数
	/// </summary>
	public class StringIntNumberBlock: StringBaseBlock
	{
		/// <summary>
		/// 构造数值表达封包
		/// </summary>
		public StringIntNumberBlock(int number)
		{
			Number = number;
		}

		/// <summary>
		/// 整数
		/// </summary>
		public int Number { get; set; }
		/// <summary>
		/// 带入到字符串中
		/// </summary>
		public override string ToString()
		{
			return Number.ToString();
		}
	}

	/// <summary>
	/// 字符串描述小数
	/// </summary>
	public class StringFloatNumberBlock: StringBaseBlock
	{
		/// <summary>
		/// 构建小数表达
		/// </summary>
		public StringFloatNumberBlock(float number)
		{
			Number = number;
		}

		/// <summary>
		/// 小数
		/// </summary>
		public float Number { get; set; }
		/// <summary>
		/// 带入到字符串中
		/// </summary>
		public override string ToString()
		{
			// The float is widened to double and rounded to four decimal places, so 1.23456f gives
			// 1.2346 and 2.5f gives 2.5; the text uses the current culture's decimal separator.
			return Math.Round((double)Number,4).ToString();
		}
	}

	/// <summary>
	/// 字符块的链表
	/// </summary>
	public class StringBlockChain: IEnumerable<StringBaseBlock>
	{
		/// <summary>
		/// 切片解析行动序列字符串
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		static IEnumerable<StringBaseBlock> parse(string str)
		{
			var blocks = new List<StringBaseBlock>();

			int i = 0;
			int length = str.Length ;
			int number=-1;

			CharKind status = CharKind.Ready;
			while (i < length)
			{

				char c = str[i];
				if(status== CharKind.Ready)
				{
					if (char.IsNumber(c)) status = CharKind.NumberMid;
					else status = CharKind.TextMid;
					number= i;
				}else if(status== CharKind.NumberMid)
				{
					if (char.IsNumber(c)&&status == CharKind.TextMid)
					{
						status = CharKind.NumberMid;
					}
					else if (!char.IsNumber(c) && status == CharKind.NumberMid)
					{
						status = CharKind.TextMid;
					}
				}

				i++;
			}



			return blocks;
		}
		/// <summary>
		/// 数字解析状态
		/// </summary>
		enum CharKind
		{
			/// <summary>
			/// 文本描述状态
			/// </summary>
			TextMid,

			/// <summary>
			/// 字符描述数字状态
			/// </summary>
			NumberMid,

			/// <summary>
			/// 准备状态
			/// </summary>
			Ready,
		}


		/// <summary>
		/// 构造包
		/// </summary>
		public StringBlockChain(IEnumerable<StringBaseBlock> blocks)
		{
			// The blocks are copied into a private list, so later changes to the caller's
			// collection do not reach the chain; a null argument throws ArgumentNullException.
			this.blocks = new List<StringBaseBlock>(blocks);
		}

		private List<StringBaseBlock> blocks;

		/// <summary>
		/// 带入到字符串中
		/// </summary>
		public override string ToString()
		{
			// Blocks are joined with no separator, so adjacent values run together: fixed text
			// "x=", integer 3 and float 0.5f render as "x=30.5".
			return string.Join("", blocks);
		}

		/// <summary>
		/// 可始为可遍历类型
		/// </summary>
		/// <returns></returns>
		public IEnumerator<StringBaseBlock> GetEnumerator()
		{
			// Enumerates the private list directly; nothing in the chain changes that list after
			// construction.
			return ((IEnumerable<StringBaseBlock>)blocks).GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((System.Collections.IEnumerable)blocks).GetEnumerator();
		}
	}
}
