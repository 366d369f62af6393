/*
 * Data types and a line classifier for blueprint text. BlueprintBuilder.Build reads lines until
 * the reader returns null and classifies each one with DecodeLine. BlueprintDef pairs a header
 * with its timeline headers. BlueprintPropertyHandleArguments bundles the definition, slide
 * sequence, shape, blueprint, record index and build context into one object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using P = Microsoft.Office.Interop.PowerPoint;

namespace IxtaVan.Core.Animation.Blueprint
{
	public class Blueprint
	{
		public List<BlueprintRecordGroup> Records { get; set; }
	}

	public class BlueprintData
	{
		public double Duration { get; set; }

		public bool AllowReverse { get; set; }

		public int RepeatCount { get; set; }
	}

	public class BlueprintDef
	{
		public BlueprintHeader Header { get; set; }

		public List<BlueprintTimelineHeader> TimelineHeaders { get; set; } = new List<BlueprintTimelineHeader>();

		public int Index { get; set; }

		public BlueprintDef(BlueprintHeader header)
		{
			this.Header = header;
		}
	}

	public class BlueprintHeader
	{
		public string HeaderMainName { get; set; } = "unknown";

		public string[] Alias { get; set; } = new string[] { "unknown" };

		public BlueprintHeader()
		{

		}

		/// <summary>
		/// The first name becomes the main name and Alias keeps all of them, the main name
		/// included; calling this with no names throws IndexOutOfRangeException.
		/// </summary>
		public BlueprintHeader(params string[] names)
		{
			this.HeaderMainName = names[0];
			this.Alias = names;
		}
	}

	public class BlueprintBuilder
	{
		enum LineType
		{
			Unknown,
			Def,
			Splitter,
			DataRow,
			Header,
			Ignored
		}

		public void Build(TextReader reader)
		{
			var result = new Blueprint();

			while(true)
			{
				var line = reader.ReadLine();
				if (line == null)
					break;
				DecodeLine(line);
			}
		}

		/// <summary>
		/// The checks run in order, so a line containing "---" is a splitter even if it also starts
		/// with a valid header. Blank or whitespace-only lines are Unknown, and anything else that
		/// doesn't match is Ignored.
		/// </summary>
		private LineType DecodeLine(string line)
		{
			if (string.IsNullOrWhiteSpace(line))
			{
				return LineType.Unknown;
			}

			if(IsSplitter(line))
			{
				return LineType.Splitter;
			}

			if(IsDef(line))
			{
				return LineType.Def;
			}

			return LineType.Ignored;
		}

		private bool IsSplitter(string line)
		{
			return line.Contains("---");
		}

		private bool IsDef(string line)
		{
			// Split with no arguments splits on whitespace and always yields at least one element,
			// so the first token is never null; for a line that starts with a space, that token is
			// an empty string.
			return BlueprintPropertyHeaders.IsValid(line.Split().FirstOrDefault());
		}

		private void DecodeDef(Blueprint blueprint, string line)
		{
			
		}

		private void DecodeData(Blueprint blueprint, string line)
		{

		}
	}

	public class BlueprintPropertyHandleArguments
	{
		public BlueprintDef Def { get; set; }

		public P.Sequence Sequence { get; set; }

		public P.Shape Shape { get; set; }

		public Blueprint Blueprint { get; set; }

		public int RecordIndex { get; set; }

		public BuildContext BuildContext { get; set; }
	}

	public class BlueprintRecordGroup
	{
		public List<BlueprintRecordItem> Items { get; set; } = new List<BlueprintRecordItem>();
	}

}
