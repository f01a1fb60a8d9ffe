/*
 * Logs the Quixo factory singleton's version info once on start.
 */
using UnityEngine;

public class BuildFactory : MonoBehaviour {	

	void Start () {
		Debug.Log(string.Format("Factory Version = {0}",Singleton<Quixo.Model.Factory>.Instance.VersionInfo));
	}
}
