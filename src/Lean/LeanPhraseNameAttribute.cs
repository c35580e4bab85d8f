/*
 * Marker PropertyAttribute with no members, used to tag serialized fields.
 */
using UnityEngine;

namespace Lean
{
	public class LeanPhraseNameAttribute : PropertyAttribute
	{
	}
}
