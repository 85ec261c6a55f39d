/*
 * Awake publishes the logo window through instance; the last one to wake wins.
 */
using UnityEngine;

public class CompanyLogoWindowCtrl : ClosableWindowCtrl
{
	public static CompanyLogoWindowCtrl instance;

	void Awake()
	{
		instance = this;
	}
}
