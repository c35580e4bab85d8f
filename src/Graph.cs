/*
 * Stores a weighted directed graph as a map from each vertex to its outgoing edge weights and
 * finds a least-cost route with Dijkstra's algorithm, comparing vertices by reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class Graph<T> where T:class
{
	private readonly Dictionary<T, Dictionary<T, float>> vertices = new Dictionary<T, Dictionary<T, float>>();

	public Graph()
	{
	}

	public void AddVertex(T vertex, Dictionary<T, float> edges)
	{
		vertices[vertex] = edges;
	}

	/// <summary>
	/// Each edge heavier than maxDistance is skipped on its own; it does not limit total length.
	/// Every neighbor must be a registered vertex. The path runs from finish back toward start and
	/// excludes start, so start == finish gives an empty list.
	/// </summary>
	public List<T> ShortestPath(T start, T finish, float maxDistance)
	{
		var previous = new Dictionary<T, T>();
		var distances = new Dictionary<T, float>();
		var nodes = new List<T>();

		List<T> path = null;

		foreach (var kv in vertices)
		{
			var vertex = kv.Key;
			if (vertex == start)
			{
				distances[vertex] = 0;
			}
			else
			{
				distances[vertex] = float.MaxValue;
			}

			nodes.Add(vertex);
		}

		while (nodes.Count != 0)
		{
			// Sorting each pass puts the unvisited vertex with the smallest known distance first,
			// in place of a priority queue.
			nodes.Sort((x, y) => distances[x].CompareTo(distances[y]));

			var smallest = nodes[0];
			nodes.Remove(smallest);

			if (smallest == finish)
			{
				path = new List<T>();
				while (previous.ContainsKey(smallest))
				{
					path.Add(smallest);
					smallest = previous[smallest];
				}

				break;
			}

			if (distances[smallest] == float.MaxValue)
			{
				break;
			}

			foreach (var neighbor in vertices[smallest])
			{
				if (neighbor.Value > maxDistance)
				{
					continue;
				}

				var alt = distances[smallest] + neighbor.Value;
				if (alt < distances[neighbor.Key])
				{
					distances[neighbor.Key] = alt;
					previous[neighbor.Key] = smallest;
				}
			}
		}

		return path;
	}
}
