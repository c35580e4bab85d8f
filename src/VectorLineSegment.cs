/*
 * Serializable segment between two Vector2 points, with value equality, so segments built from the
 * same endpoints compare and hash alike.
 */
using System;
using FullSerializer;
using JetBrains.Annotations;
using UnityEngine;

[fsObject]
public class VectorLineSegment
{
    public Vector2 p0;
    public Vector2 p1;        // Points of this segment

    public VectorLineSegment()
    {}
    
    public VectorLineSegment(Vector2 p0, Vector2 p1)
    {
        this.p0 = p0;
        this.p1 = p1;
    }

    /// <summary>
    /// Order matters: a segment from a to b is not equal to one from b to a.
    /// </summary>
    protected bool Equals([NotNull] VectorLineSegment other)
    {
        return p0.Equals(other.p0) && p1.Equals(other.p1);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requiring the exact runtime type keeps subclasses from comparing equal to a base
        // segment.
        if (obj.GetType() != GetType()) return false;
        return Equals((VectorLineSegment) obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            return (p0.GetHashCode()*397) ^ p1.GetHashCode();
        }
    }

    public static bool operator ==([NotNull] VectorLineSegment left, [NotNull] VectorLineSegment right)
    {
        // The static object.Equals handles null operands before calling the override.
        return Equals(left, right);
    }

    public static bool operator !=([NotNull] VectorLineSegment left, [NotNull] VectorLineSegment right)
    {
        return !Equals(left, right);
    }
}
