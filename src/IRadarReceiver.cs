/*
 * Enter, stay and exit callbacks, each given a collider and the Radar reporting it.
 */
using UnityEngine;

public interface IRadarReceiver
{
	void OnRadarEnter(Collider other, Radar sender);
	void OnRadarExit(Collider other, Radar sender);
	void OnRadarStay(Collider other, Radar sender);
}
