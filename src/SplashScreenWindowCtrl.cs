/*
 * Closable splash window that stores itself in the static instance on Awake.
 */
using UnityEngine;

public class SplashScreenWindowCtrl : ClosableWindowCtrl
{
	public static SplashScreenWindowCtrl instance;

	void Awake()
	{
		instance = this;
	}
}
