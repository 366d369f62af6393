/*
 * Holds the names of native effect types that should stay native instead of being rebuilt, with a
 * shared default list that is built once when the type loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using P = Microsoft.Office.Interop.PowerPoint;
using IxtaVan.Core.Utils;

namespace IxtaVan.Core.Animation
{
	public class DangerNativeList
	{
		public static readonly DangerNativeList Default = CreateDefault();

		private HashSet<string> _list = new HashSet<string>();

		public void AddAnimEffect(string nativeAnimTypeName)
		{
			this._list.Add(nativeAnimTypeName);
		}

		/// <summary>
		/// Returns true when the type name is blank, unlisted or unreadable, so only a listed name
		/// gives false; the resolved type is passed out in every case.
		/// </summary>
		public bool CanRecordCore(P.Effect eff, out NativeAnimType nativeAnimType)
		{
			nativeAnimType = eff.GetNativeAnimType();

			try
			{
				string typeName = nativeAnimType.Name;

				if (string.IsNullOrWhiteSpace(typeName))
					return true;

				return !this._list.Contains(typeName);
			}
			catch (Exception)
			{
				return true;
			}
		}

		/// <summary>
		/// A listed type still counts as recordable unless BehaviorCodeHelper.Equal matches the
		/// effect against that type, so only matching effects are kept native.
		/// </summary>
		public bool CanRecord(P.Effect eff)
		{
			if (CanRecordCore(eff, out var behava))
				return true;
			return !BehaviorCodeHelper.Equal(eff, behava);
		}

		private static DangerNativeList CreateDefault()
		{
			var result = new DangerNativeList();

			var defaultList = new string[] {
				"放大缩小", "陀螺旋", "彩色脉冲", "弹跳进入", "弹跳退出", "脉冲","淡入", 
				"淡出", "向内溶解进入", "向内溶解退出", "楔入进入", "楔入退出",
				"旋转进入", "旋转退出"
			};

			foreach (string str in defaultList)
			{
				result.AddAnimEffect(str);
			}

			return result;
		}
	}
}
