/*
 * Keeps the shared game state decoded from status messages and pushes it to the renderer.
 * InfoThread's reading loop hands each tokenized message to updateInfo, which creates or refreshes
 * Agent entries and rebuilds the object dictionaries. updateAgents and updateObjects then walk
 * that state and call ClientRender to bury dead agents, move live models, and create or destroy
 * object instances. Every member locks this object, and that lock is reentrant, so methods already
 * holding it can still go through the locked properties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class GameData
{
    private ClientRender clientRender;
    private bool infoUpdated;
    private string mapName;
    public Vector3 initialFlagPosition;
    public Vector3 initialFlagPositionJGOMAS;
    private int nAgents;
    /// <summary>
    /// Keyed by agent name; entries are added on first sighting and this class never removes them.
    /// </summary>
    private Dictionary<string, Agent> agents;
    /// <summary>
    /// Per object id: whether the latest message listed the object; reset to false before each
    /// message's objects are read.
    /// </summary>
    private Dictionary<int, bool> stillInGame;
    /// <summary>
    /// Per object id: set true when the id is first seen; updateObjects creates an instance for
    /// each id still true here, except id 1.
    /// </summary>
    private Dictionary<int, bool> pendingToRender;
    private int nObjects;
    private Dictionary<int, DynObject> dynObjects;

    public GameData(ClientRender cr)
    {
        clientRender = cr;
        Agents = new Dictionary<string, Agent>();
        DynObjects = new Dictionary<int, DynObject>();
        StillInGame = new Dictionary<int, bool>();
        PendingToRender = new Dictionary<int, bool>();
    }

    public ClientRender Client
    {
        get { lock (this) { return clientRender; } }
        set { lock (this) { clientRender = value; } }
    }

    public bool InfoUpdated
    {
        get { lock (this) { return infoUpdated; } }
        set { lock (this) { infoUpdated = value; } }
    }

    public string MapName
    {
        get { lock (this) { return mapName; } }
        set { lock (this) { mapName = value; } }
    }

    public int NumObjects
    {
        get { lock (this) { return nObjects; } }
        set { lock (this) { nObjects = value; } }
    }

    public int NumAgents
    {
        get { lock (this) { return nAgents; } }
        set { lock (this) { nAgents = value; } }
    }

    public Dictionary<string, Agent> Agents
    {
        // The lock guards only reading or replacing the reference; a dictionary returned by these
        // getters is then used unlocked by whoever holds it.
        get { lock (this) { return agents; } }
        set { lock (this) { agents = value; } }
    }

    public Dictionary<int, DynObject> DynObjects
    {
        get { lock (this) { return dynObjects; } }
        set { lock (this) { dynObjects = value; } }
    }

    public Dictionary<int, bool> StillInGame
    {
        get { lock (this) { return stillInGame; } }
        set { lock (this) { stillInGame = value; } }
    }

    public Dictionary<int, bool> PendingToRender
    {
        get { lock (this) { return pendingToRender; } }
        set { lock (this) { pendingToRender = value; } }
    }

    /// <summary>
    /// Marks every known object as absent so that updateInfo can mark back only those the current
    /// message lists; anything left false is destroyed by updateObjects.
    /// </summary>
    public void initializeStillInGame()
    {
        lock (this)
        {
            foreach (KeyValuePair<int, DynObject> entry in DynObjects)
            {
                StillInGame[entry.Key] = false;
            }
        }
    }

    /// <summary>
    /// Syncs each agent's model with its latest data, choosing the model dictionary by type code: 1
    /// soldier, 2 medic, 4 field ops; any other code is only logged. The name must be present in
    /// the matching ClientRender dictionary, or the indexer throws.
    /// </summary>
    public void updateAgents()
    {
        lock (this)
        {
            foreach (KeyValuePair<string, Agent> entry in Agents)
            {
                string name = entry.Value.Name;
                int type = entry.Value.Type;

                switch (type)
                {
                case 1: //Soldier

				    // A dead agent is handed to enterrar once; hasStone then blocks repeats on
				    // later calls, and its model gets no more updates while it stays dead.
				    if (entry.Value.isDead()) {

						if(!entry.Value.hasStone)
						{
							clientRender.enterrar(entry.Value.Name, entry.Value.Position, initialFlagPosition, entry.Value.IsObjectiveCarried, clientRender.SoldierAgents[name], entry.Value.Team, entry.Value.Heading);
							entry.Value.hasStone = true;
						}
                      
                   
				    } else {        
				        clientRender.updateModel(entry.Value, clientRender.SoldierAgents[name]);
				    }
                    
                    break;

                case 4: //Field

				    if (entry.Value.isDead())  {
				        if(!entry.Value.hasStone)
				        {
				            clientRender.enterrar(entry.Value.Name, entry.Value.Position, initialFlagPosition, entry.Value.IsObjectiveCarried, clientRender.FieldOpsAgents[name], entry.Value.Team, entry.Value.Heading);
				            entry.Value.hasStone = true;
				        }
                   
				    } else {        
				        clientRender.updateModel(entry.Value, clientRender.FieldOpsAgents[name]);
				    }
                    
                    break;

                case 2: //Medic

				    if (entry.Value.isDead())  {

				        if(!entry.Value.hasStone)
				        {
				            clientRender.enterrar(entry.Value.Name, entry.Value.Position, initialFlagPosition, entry.Value.IsObjectiveCarried, clientRender.MedicAgents[name], entry.Value.Team, entry.Value.Heading);
				            entry.Value.hasStone = true;
				        }
				    
                   
				    } else {        
				        clientRender.updateModel(entry.Value, clientRender.MedicAgents[name]);
				    }

                    break;

                default:
                    Debug.Log("Non-recognized type: " + type);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Creates instances for objects waiting to be rendered and destroys those missing from the
    /// latest message, skipping id 1 in both cases.
    /// </summary>
    public void updateObjects()
    {
        lock (this)
        {
            List<int> removedObjects = new List<int>();
            foreach (KeyValuePair<int, DynObject> entry in DynObjects)
            {
                // Create new instances if it is a new object
                if (PendingToRender[entry.Key] && entry.Key != 1)
                {
                    int type = entry.Value.Type;
                    int id = entry.Value.Id;
                    Vector3 p = entry.Value.Position;
                    clientRender.createObjectInstance(id, type, p);
                }
                // Remove instances if object is not in game
                if (!StillInGame[entry.Key] && entry.Key != 1)
                {
                    removedObjects.Add(entry.Key);
                }
            }
            // Do not modify a dictionary while iterating over its keys
            for (int i=0; i<removedObjects.Count; i++)
            {
                clientRender.destroyPackModel(removedObjects[i]);
            }
        }
    }

    /// <summary>
    /// Decodes one tokenized message: token 1 is the agent count, then 15 tokens per agent from
    /// index 2, then the object count, then 5 tokens per object. With 2 agents, the agents sit at 2
    /// and 17, the object count at 32, and objects start at 33. Numbers are parsed with the
    /// invariant culture, so a period is the decimal mark whatever the machine locale; token 0 is
    /// never read.
    /// </summary>
    public void updateInfo(string[] message)
    {
        lock (this)
        {
            NumAgents = Convert.ToInt32(message[1]);
            // Stored in NumObjects but not used to bound the object loop below, which runs on the
            // array length instead.
            NumObjects = Convert.ToInt32(message[NumAgents * 15 + 2]);

            // Obtain all agents
            for (int i = 2; i < (NumAgents * 15 + 2); i += 15)
            {
                // The name is the key: an unknown name makes a new Agent, and a known one is
                // updated in place.
                string name = message[i];
                // Check if it is a new agent
                if (!Agents.ContainsKey(name))
                {
                    Agent newAg = new Agent();

                    newAg.Name = name;
                    newAg.Type = Convert.ToInt32(message[i + 1]);
                    newAg.Team = Convert.ToInt32(message[i + 2]);
                    newAg.Health = Convert.ToInt32(message[i + 3]);
                    newAg.Ammo = Convert.ToInt32(message[i + 4]);
                    newAg.IsObjectiveCarried = message[i + 5] == "1";

                    // A token of 80.0 becomes 10; velocities and headings below get the same
                    // division.
                    newAg.Position.x = Convert.ToSingle(message[i + 6], CultureInfo.InvariantCulture) / 8; //Divided di 8 per scalare
                    newAg.Position.y = Convert.ToSingle(message[i + 7], CultureInfo.InvariantCulture) / 8;
                    newAg.Position.z = Convert.ToSingle(message[i + 8], CultureInfo.InvariantCulture) / 8;

                    // A velocity component sent as the literal NaN becomes 0 instead, since
                    // Convert.ToSingle with the invariant culture would accept it and yield
                    // float.NaN.
                    if (message[i + 9] == "NaN") {
                        newAg.Velocity.x = 0;
                    
                    } else {
                        newAg.Velocity.x = Convert.ToSingle(message[i + 9], CultureInfo.InvariantCulture) / 8;

                    }
                    if (message[i + 10]  == "NaN") {
                        newAg.Velocity.y = 0;
                    
                    } else {
                        newAg.Velocity.y = Convert.ToSingle(message[i + 10], CultureInfo.InvariantCulture) / 8;
                    }
                    if (message[i + 11]  == "NaN") {
                        newAg.Velocity.z = 0;
                        
                    } else {
                        newAg.Velocity.z = Convert.ToSingle(message[i + 11], CultureInfo.InvariantCulture) / 8;
                    }
                    newAg.Heading.x = Convert.ToSingle(message[i + 12], CultureInfo.InvariantCulture) / 8;
                    newAg.Heading.y = Convert.ToSingle(message[i + 13], CultureInfo.InvariantCulture) / 8;
                    newAg.Heading.z = Convert.ToSingle(message[i + 14], CultureInfo.InvariantCulture) / 8;

                    Agents.Add(newAg.Name, newAg);
                }
                // Update information about agent
                else
                {
                    // Modify data from agent
                    Agents[name].HealthPrev = Agents[name].Health;
                    // Health and Ammo are copied to the Prev fields before being overwritten, so
                    // the previous message's values remain for comparison; a new agent gets no
                    // Prev values.
                    Agents[name].AmmoPrev = Agents[name].Ammo;

                    Agents[name].Type = Convert.ToInt32(message[i + 1]);
                    Agents[name].Team = Convert.ToInt32(message[i + 2]);
                    Agents[name].Health = Convert.ToInt32(message[i + 3]);
                    Agents[name].Ammo = Convert.ToInt32(message[i + 4]);
                    Agents[name].IsObjectiveCarried = message[i + 5] == "1";

                    Agents[name].Position.x = Convert.ToSingle(message[i + 6], CultureInfo.InvariantCulture) / 8; //Divided di 8 per scalare
                    Agents[name].Position.y = Convert.ToSingle(message[i + 7], CultureInfo.InvariantCulture) / 8;
                    Agents[name].Position.z = Convert.ToSingle(message[i + 8], CultureInfo.InvariantCulture) / 8;

                    if (message[i + 9]  == "NaN") {
                        Agents[name].Velocity.x = 0;
                    } else {
                        Agents[name].Velocity.x = Convert.ToSingle(message[i + 9], CultureInfo.InvariantCulture) / 8;
                    }
                    if (message[i + 10]  == "NaN") {
                        Agents[name].Velocity.y = 0;
                    } else {
                        Agents[name].Velocity.y = Convert.ToSingle(message[i + 10], CultureInfo.InvariantCulture) / 8;
                    }
                    if (message[i + 11]  == "NaN") {
                        Agents[name].Velocity.z = 0;
                    } else {
                        Agents[name].Velocity.z = Convert.ToSingle(message[i + 11], CultureInfo.InvariantCulture) / 8;
                    }

                    Agents[name].Heading.x = Convert.ToSingle(message[i + 12], CultureInfo.InvariantCulture) / 8;
                    Agents[name].Heading.y = Convert.ToSingle(message[i + 13], CultureInfo.InvariantCulture) / 8;
                    Agents[name].Heading.z = Convert.ToSingle(message[i + 14], CultureInfo.InvariantCulture) / 8;
                } // else
            }

            // Obtain all objects
            initializeStillInGame();
            // Starts right after the object count and steps 5 tokens per object; the bound stops
            // before the last token, so a trailing token after the final object is never read.
            for (int i = NumAgents * 15 + 3; i < (message.Length - 1); i += 5)
            {
                DynObject dynObject = new DynObject();

                dynObject.Id = Convert.ToInt32(message[i]);
                dynObject.Type = Convert.ToInt32(message[i + 1]);
                dynObject.Position.x = Convert.ToSingle(message[i + 2], CultureInfo.InvariantCulture) / 8;
                dynObject.Position.y = Convert.ToSingle(message[i + 3], CultureInfo.InvariantCulture) / 8;
                dynObject.Position.z = Convert.ToSingle(message[i + 4], CultureInfo.InvariantCulture) / 8;

                // Check if it is a new object
                if (!StillInGame.ContainsKey(dynObject.Id))
                {
                    // An id seen for the first time is marked present and queued for rendering;
                    // both flags are added together, so updateObjects finds both when it looks the
                    // id up.
                    StillInGame.Add(dynObject.Id, true);
                    PendingToRender.Add(dynObject.Id, true);
                }

                // Create/update object
                if (DynObjects.ContainsKey(dynObject.Id))
                {
                    // A known id gets the fresh object and is marked present again, undoing the
                    // reset from initializeStillInGame.
                    DynObjects[dynObject.Id] = dynObject;
                    StillInGame[dynObject.Id] = true;
                }
                else
                {
                    DynObjects.Add(dynObject.Id, dynObject);
                }

                // Set through the field inside the loop, so it is raised only when the message
                // lists at least one object.
                infoUpdated = true;
            }
        }
    }

    /// <summary>
    /// True if any agent reports carrying the objective; false when there are no agents.
    /// </summary>
    public bool isFlagCarried()
    {
        lock (this)
        {
            bool carried = false;
            foreach (KeyValuePair<string, Agent> entry in Agents)
            {
                if (entry.Value.IsObjectiveCarried) carried = true;
            }
            return carried;
        }
    }

    /// <summary>
    /// Zeroes every agent's velocity; Agents is read through its locked getter, but the loop itself
    /// runs outside the lock.
    /// </summary>
    public void stop()
    {
        foreach (KeyValuePair<string,Agent> entry in Agents)
        {
            entry.Value.Velocity = Vector3.zero;
        }
    }
}
