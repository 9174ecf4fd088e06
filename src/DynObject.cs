/*
 * Holds one dynamic map object's id, type code and position; GameData builds a fresh one for each
 * object in each status message.
 */
using UnityEngine;
using System;

public class DynObject
{
	private int id;
	private int type;
	public Vector3 Position = new Vector3();

	public const int FLAG = 1003;
	public const int AMMO_PACK = 1002;
	public const int MEDIC_PACK = 1001;

	public DynObject ()
	{
	}

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public int Type
    {
        get { return type; }
        set { type = value; }
    }
}
