/*
 * Exposes one fixed version string as a static read-only field.
 */
using UnityEngine;

public static class CurrentBundleVersion

{
	public static readonly string version = "1.0.999999.5477";

}
