/*
 * Holds one agent's state as its properties and public vector fields, with no logic beyond the
 * death test; the GameData tests show HealthPrev taking the health value from the update before,
 * so the two can be compared.
 */
using UnityEngine;

public class Agent
{
	private string name;
	private int type;
	private int team;
	private int health;
	private int ammo;
	private int healthPrev;
	private int ammoPrev;
	private bool isObjectiveCarried;
	public Vector3 Position = new Vector3();
	public Vector3 Velocity = new Vector3();
	public Vector3 Heading = new Vector3();
	public bool hasStone;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    /// <summary>
    /// ClientRender reads 1 as a soldier, 2 as a medic and 4 as a field ops agent, and makes no
    /// model for any other value.
    /// </summary>
    public int Type
    {
        get { return type; }
        set { type = value; }
    }

    public int Team
    {
        get { return team; }
        set { team = value; }
    }

    public int Health
    {
        get { return health; }
        set { health = value; }
    }

    public int Ammo
    {
        get { return ammo; }
        set { ammo = value; }
    }

    public int HealthPrev
    {
        get { return healthPrev; }
        set { healthPrev = value; }
    }

    public int AmmoPrev
    {
        get { return ammoPrev; }
        set { ammoPrev = value; }
    }

    public bool IsObjectiveCarried
    {
        get { return isObjectiveCarried; }
        set { isObjectiveCarried = value; }
    }

    /// <summary>
    /// Any health of zero or below counts as dead, so a negative value does too.
    /// </summary>
    public bool isDead()
    {
        return health <= 0;
    }
}
