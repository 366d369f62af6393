/*
 * Turns an SVG path into preview data for motion. Each analyzer parses its path once in the
 * constructor, samples it into Points and copies the parsed node coordinates into Points2.
 * UpdateFrame then moves State to the point at a given fraction of the path. AnimationAnalyzer
 * always uses a fixed built-in path, while PathAnimationAnalyzer takes the path string from its
 * caller.
 */
using IxtaVan.Core.SVG;
using System.Numerics;

namespace IxtaVan.Core.Animation.Model.Preview
{
    public abstract class BaseAnimationAnalyzer
    {
		/// <summary>
		/// Points and Points2 hold a single zero vector until a subclass fills them.
		/// </summary>
		public ObjectState State = new ObjectState();
        public Vector2[] Points = new Vector2[1];
		public Vector2[] Points2 = new Vector2[1];

		public double Position = 0;


		public virtual void UpdateFrame(double secondPosition)
		{

		}

		public void Reset()
		{

		}
	}

    public class AnimationAnalyzer : BaseAnimationAnalyzer
    {
        public EffectInformation _effectInfomation;

		SVGBaseNode[] _nodes;

        public AnimationAnalyzer()
        {
			_nodes = SVGPathAnalyzer.PrasePath("M74.5001 121.529C93.8334 121.529 75.6373 60.7137 132.5 121.529 91.5589 147.511 132.5 149.51 132.5 163.5L74.5001 163.5 74.5001 121.529Z");
			LoadPoints();
			LoadPoints2();
		}

		private void LoadPoints()
		{
			// Samples 101 points at fractions 0, 0.01 and so on up to 1, so both ends of the path
			// are included. The 1f factor forces float division; without it, every i below 100
			// would give 0.
			int count = 100;
			Points = new Vector2[count + 1];

			for (int i = 0; i <= count; i ++)
			{
				var tmp = SVGPathAnalyzer.GetPoint(_nodes, (1f * i) / count);
				Points[i] = tmp;
			}
		}

		private void LoadPoints2()
		{
			int count = this._nodes.Length;
			Points2 = new Vector2[count];

			for(int i = 0;i < count;i ++)
			{
				var tmp = this._nodes[i];

				Points2[i] = new Vector2(tmp.X, tmp.Y);
			}
		}

		/// <summary>
		/// secondPosition is passed straight to GetPoint as a path fraction, just like the sampling
		/// in LoadPoints, while Position keeps the raw value.
		/// </summary>
		public override void UpdateFrame(double secondPosition)
		{
			this.Position = secondPosition;
			var p = SVGPathAnalyzer.GetPoint(_nodes, (float)secondPosition);
			State.X = p.X;
			State.Y = p.Y;

		}

	}

	public class PathAnimationAnalyzer : BaseAnimationAnalyzer
	{
		public EffectInformation _effectInfomation;
		SVGBaseNode[] _nodes;

		public PathAnimationAnalyzer(string path)
		{
			_nodes = SVGPathAnalyzer.PrasePath(path);
			LoadPoints();
			LoadPoints2();
		}

		private void LoadPoints()
		{
			int count = 100;
			Points = new Vector2[count + 1];

			for (int i = 0; i <= count; i++)
			{
				var tmp = SVGPathAnalyzer.GetPoint(_nodes, (1f * i) / count);
				Points[i] = tmp;
			}
		}

		private void LoadPoints2()
		{
			int count = this._nodes.Length;
			Points2 = new Vector2[count];

			for (int i = 0; i < count; i++)
			{
				var tmp = this._nodes[i];

				Points2[i] = new Vector2(tmp.X, tmp.Y);
			}
		}

		public override void UpdateFrame(double secondPosition)
		{
			this.Position = secondPosition;
			var p = SVGPathAnalyzer.GetPoint(_nodes, (float)secondPosition);
			State.X = p.X;
			State.Y = p.Y;
		}

	}
}
