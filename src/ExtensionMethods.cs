/*
 * Adds an Animator check that scans its parameters for one matching both name and type, returning
 * false when none match.
 */
using UnityEngine;

/// <summary>
/// Extension methods.
/// </summary>
public static class ExtensionMethods
{
	public static bool HasParameterOfType(this Animator self, string name, AnimatorControllerParameterType type) {
		var parameters = self.parameters;
		foreach (var currParam in parameters) {
			if (currParam.type == type && currParam.name == name) {
				return true;
			}
		}
		return false;
	}
}
