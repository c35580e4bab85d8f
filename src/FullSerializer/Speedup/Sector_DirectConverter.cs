/*
 * Converts Sector to and from a key-value map with ten keys: IsVisible, edges, starSystems,
 * vertices, spanningTreeEdges, triangles, name, race, center and boundarySegments. Each member is
 * passed whole to SerializeMember and DeserializeMember, so the format of its contents comes from
 * whatever converter the serializer picks for its type. Both methods use the same key strings, and
 * every member result is merged into one fsResult without stopping early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;

namespace FullSerializer.Speedup
{
    /// <summary>
    /// Bound to Sector by its generic argument. It stores ten members by name.
    /// </summary>
    public class Sector_DirectConverter : fsDirectConverter<Sector>
    {
        protected override fsResult DoSerialize(Sector model, Dictionary<string, fsData> serialized)
        {
            // result starts as success and absorbs each of the ten member results in turn.
            var result = fsResult.Success;
            // IsVisible keeps its capitalized member spelling as the key, and DoDeserialize must
            // read it with the same exact string.
            result += SerializeMember(serialized, "IsVisible", model.IsVisible);
            result += SerializeMember(serialized, "edges", model.edges);
            result += SerializeMember(serialized, "starSystems", model.starSystems);
            // vertices, edges, spanningTreeEdges and triangles are stored as separate keys.
            // Nothing here checks that they remain consistent with one another after loading.
            result += SerializeMember(serialized, "vertices", model.vertices);
            result += SerializeMember(serialized, "spanningTreeEdges", model.spanningTreeEdges);
            result += SerializeMember(serialized, "triangles", model.triangles);
            result += SerializeMember(serialized, "name", model.name);
            result += SerializeMember(serialized, "race", model.race);
            result += SerializeMember(serialized, "center", model.center);
            result += SerializeMember(serialized, "boundarySegments", model.boundarySegments);
            return result;
        }

        /// <summary>
        /// model is passed by ref and updated member by member, so a failure partway through leaves
        /// the earlier members already replaced.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref Sector model)
        {
            var result = fsResult.Success;
            var tempIsVisible = model.IsVisible;
            result += DeserializeMember(data, "IsVisible", out tempIsVisible);
            model.IsVisible = tempIsVisible;
            var tempEdges = model.edges;
            result += DeserializeMember(data, "edges", out tempEdges);
            model.edges = tempEdges;
            var tempStarSystems = model.starSystems;
            result += DeserializeMember(data, "starSystems", out tempStarSystems);
            model.starSystems = tempStarSystems;
            var tempVertices = model.vertices;
            result += DeserializeMember(data, "vertices", out tempVertices);
            model.vertices = tempVertices;
            var tempSpanningTreeEdges = model.spanningTreeEdges;
            result += DeserializeMember(data, "spanningTreeEdges", out tempSpanningTreeEdges);
            model.spanningTreeEdges = tempSpanningTreeEdges;
            var tempTriangles = model.triangles;
            result += DeserializeMember(data, "triangles", out tempTriangles);
            model.triangles = tempTriangles;
            var tempName = model.name;
            result += DeserializeMember(data, "name", out tempName);
            model.name = tempName;
            var tempRace = model.race;
            result += DeserializeMember(data, "race", out tempRace);
            model.race = tempRace;
            var tempCenter = model.center;
            // center is restored like every other member, through a local and DeserializeMember.
            result += DeserializeMember(data, "center", out tempCenter);
            model.center = tempCenter;
            var tempBoundarySegments = model.boundarySegments;
            result += DeserializeMember(data, "boundarySegments", out tempBoundarySegments);
            model.boundarySegments = tempBoundarySegments;
            // The merged result covers all ten lookups.
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Returns a new Sector from its parameterless constructor. The incoming data is not
            // consulted.
            return new Sector();
        }
    }
}
