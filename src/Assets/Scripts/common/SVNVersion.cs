/*
 * Holds three compile-time string constants that identify the build.
 */
using System;
using UnityEngine;

public class SVNVersion
{
	public const string Version  = "1.0.";
	public const string Revision = "11770";
	public const string Date     = "2017/08/09 20:45:28";
}
