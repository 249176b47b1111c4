// Stand-in for the Vectrosity line asset's VectorLine: holds the line's points, colour, material and width on a GameObject; no drawing.
using UnityEngine;

namespace Vectrosity
{
	public class VectorLine
	{
		public string name;
		public Vector3[] points3;
		public Color color;
		public Material material;
		public float lineWidth;
		public LineType lineType;
		public Joins joins;
		public bool continuousTexture;
		public bool isDrawn3D { get; private set; }
		public GameObject vectorObject { get; private set; }

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
		{
			this.name = name;
			points3 = points;
			this.color = color;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
			vectorObject = new GameObject(name);
		}

		public void Draw3D()
		{
			isDrawn3D = true;
		}
	}
}
