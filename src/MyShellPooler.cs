/*
 * Pools shell casings: the constructor creates 100 inactive shells, and getNextShell reuses the
 * first inactive one. WeaponManager.Singleton must already exist when the pool is built.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyShellPooler
{
	private List<MyShell> shells = new List<MyShell>();

	public MyShellPooler()
	{
		for (int i = 0; i < 100; i++)
		{
			MyShell shell = allocNextShell();
			shell.gameObject.active = false;
		}
	}

	private MyShell allocNextShell()
	{
		GameObject pfb_shell = WeaponManager.Singleton.pfb_shell;

		GameObject newShell = GameObject.Instantiate(pfb_shell);

		MyShell newMyShell = newShell.AddComponent<MyShell>();
		newMyShell.rb = newShell.AddComponent<Rigidbody>();

		newShell.transform.SetParent(WeaponManager.Singleton.shellsParent.transform);

		shells.Add(newMyShell);
		return newMyShell;
	}

	public MyShell getNextShell()
	{
		for (int i = 0; i < shells.Count; i++)
		{
			if (shells[i].gameObject.active == false)
			{
				return shells[i];
			}
		}

		// When every shell is active a new one is created and kept, so the pool only grows.
		return allocNextShell();
	}
}
