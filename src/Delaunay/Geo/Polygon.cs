/*
 * Computes a polygon's area and winding from its vertex list with the shoelace formula; the list
 * reference is kept as given, so later changes to it show here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Delaunay.Geo
{
	public sealed class Polygon
	{
		private List<Vector2> _vertices;

		public Polygon(List<Vector2> vertices)
		{
			_vertices = vertices;
		}

		public float Area()
		{
			return Mathf.Abs(SignedDoubleArea() * 0.5f);
		}

		public Winding Winding()
		{
			float signedDoubleArea = SignedDoubleArea();
			// A positive signed area means counterclockwise order in a y-up system; e.g. (0,0),
			// (1,0), (0,1) sums to 1.
			if (signedDoubleArea < 0f)
			{
				return Delaunay.Geo.Winding.CLOCKWISE;
			}
			if (signedDoubleArea > 0f)
			{
				return Delaunay.Geo.Winding.COUNTERCLOCKWISE;
			}
			return Delaunay.Geo.Winding.NONE;
		}

		private float SignedDoubleArea()
		{
			int i;
			int count = _vertices.Count;
			int nextIndex;
			Vector2 current;
			Vector2 next;
			float sum = 0f;
			for (i = 0; i < count; i++)
			{
				// The modulo wraps the last vertex back to the first, closing the polygon; an
				// empty list gives 0.
				nextIndex = (i + 1) % count;
				current = _vertices[i];
				next = (_vertices[nextIndex]);
				sum += current.x * next.y - next.x * current.y;
			}
			return sum;
		}
	}
}
