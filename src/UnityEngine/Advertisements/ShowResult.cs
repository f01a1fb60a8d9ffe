/*
 * Outcomes of showing an advertisement: failed, skipped or finished.
 */
using UnityEngine;
namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
