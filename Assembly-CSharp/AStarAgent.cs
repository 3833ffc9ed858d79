using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds a waypoint route from this creature to the objective, then walks the recorded parents back
/// to read or draw the route.
/// </summary>
public class AStarAgent : MonoBehaviour {

	public GameObject objective;
    public LayerMask layerMask;
    private RaycastHit _hit;
    private Vector3 _rayDirection;

    //Keys are the indices of node, and its values are the indices to reach the node from the start
	private Dictionary<int,int> path=new Dictionary<int, int>();
	private List<GameObject> waypoints=new List<GameObject>();

	// Is there a Custom A* Path?
	// We run A* once every time we want to check a path.
	public bool CustomAPath(bool player)
	{
		DebugManager.Instance.PathfindingDebug("Checking if there's a path to "+objective.name + (player ? " for the player" : string.Empty),objective);
		List<int> openNodes=new List<int>();
		List<int> closedNodes=new List<int>();
		path=new Dictionary<int, int>();
		waypoints=new List<GameObject>();

        // Scores of the nodes: the cost to reach them, and that cost plus the distance to the objective
		Dictionary<int,double> gscore=new Dictionary<int, double>();
		Dictionary<int,double> fscore=new Dictionary<int, double>();

        // Index 0 is always the creature and the last index is always the objective, so the search
        // and path walks rely on this order.
        waypoints.Add(gameObject);
        waypoints.AddRange(GameObject.FindGameObjectsWithTag("Waypoint"));
        if (player)
        {
            waypoints.AddRange(GameObject.FindGameObjectsWithTag("PlayerWaypoint"));
        }
        waypoints.Add(objective);

        // This will add to the open nodes only the the first node that becomes a reference.
		// The 0 index is obviously the first element of the List. Integers are indices to the lists.
		openNodes.Add(0);
		gscore.Add(0,0);
        fscore.Add(0, gscore[0] + Vector3.Distance(transform.position, objective.transform.position));

		// The creature itself is the start of the path.
		path.Add(0,-1);

		while(openNodes.Count>0)
		{
            // Have to look for the lowest f-value
            int currentNode = LowestScoreOpenNode(openNodes, fscore);
			
			// If we arrive at the objective, we found our path... or not.
			if(currentNode==waypoints.Count-1)
			{
                DebugManager.Instance.PathfindingDebug("\tThere's a path to " + objective.name, objective);
                return true;
			}
			
			openNodes.Remove(currentNode);
			closedNodes.Add(currentNode);
			
            // We check if each of the other waypoints is a neighbour
            // and if can be reached from the original without having
            // a collider between them.
            // With that it will proceed to add costs and paths.
            List<GameObject> neighbourNodes = getNeighbourNodes(waypoints, currentNode);
            foreach (GameObject neighbour in neighbourNodes)
            {
                // The travelled cost so far plus one straight hop. For example, a cost of 4 plus a
                // 3 unit hop gives 7.
                double tentativegscore = gscore[currentNode] + Vector3.Distance(neighbour.transform.position, waypoints[currentNode].transform.position);
                // IndexOf returns the first match, so a waypoint listed twice always resolves to
                // its first index.
                int index=waypoints.IndexOf(neighbour);

                // Is it is in the closed nodes and
                // Its score is greater or equals than the one recoded within?
                if (closedNodes.Contains(index) && gscore.ContainsKey(index) && tentativegscore >= gscore[index])
                {
                    continue;
                }
                
                // If this gets to the current item, there must be a better score route.
                //
                // Will check if that neighbour is a new one to be able to expand,
                // or if it has been closed already and the new way to get to it is
                // worth taking.
                //
                // There will be areas where there'll be no need to go, no point in
                // improving a route to it, but not to reach the objective.
                // We don't care if the creature can't go to it.
                // Sometimes it'd be maybe better for him, but we won't worry about it.
                else if (!openNodes.Contains(index) || (gscore.ContainsKey(index) && tentativegscore < gscore[index]))
                {
                    // The start node is already in path, so this branch only overwrites it if the
                    // start is reached again.
                    if (!path.ContainsKey(index))
                    {
                        path.Add(index, currentNode);
                    }
                    else
                    {
                        path[index] = currentNode;
                    }
                    gscore[index] = tentativegscore;

                    // Keeps the ranking score in step with the new cost, so the next
                    // LowestScoreOpenNode call sees it.
                    fscore[index] = gscore[index] + Vector3.Distance(neighbour.transform.position, objective.transform.position);
                    if(!openNodes.Contains(index))
                    {
                        openNodes.Add(index);
                    }
                }
            }

		}

        DebugManager.Instance.PathfindingDebug("\tA path couldn't be found leading to " + objective.name, objective);
        return false;
	}

    // It will return the node of the lowest score
    int LowestScoreOpenNode(List<int> openNodes,Dictionary<int,double> fscore)
    {
        // Expects at least one open node; the caller only calls it while the list is not empty.
        int selectedNode = openNodes[0];
        if (openNodes.Count == 1)
        {
            return selectedNode;
        }
        for (int i = 1; i < openNodes.Count; i++)
        {
            if (fscore[openNodes[i]] < fscore[selectedNode])
            {
                selectedNode = openNodes[i];
            }
        }
        return selectedNode;
    }

    // Sets the neighbours as waypoints that no terrain blocks from the node.
    List<GameObject> getNeighbourNodes(List<GameObject> waypoints,int node)
    {
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < waypoints.Count; i++)
        {
            // The node itself is included with a zero-length ray, so every node lists itself as a
            // neighbour.
            _rayDirection = waypoints[i].transform.position - waypoints[node].transform.position;
            if (Physics.Raycast(waypoints[node].transform.position, _rayDirection, out _hit, Vector3.Distance(waypoints[i].transform.position, waypoints[node].transform.position), layerMask))
            {
                // Only a Terrain hit blocks a link; any other collider on the mask leaves the
                // waypoint reachable.
                if (_hit.transform.gameObject.tag == "Terrain")
                {
                    continue;
                }
            }
            list.Add(waypoints[i]);
        }
        return list;
    }
    // Sets the neighbours as waypoints that no terrain blocks from the position.
    public List<GameObject> getNeighbourNodes(Transform actualPos,bool player)
    {
        List<GameObject> allWaypoints = new List<GameObject>();
        allWaypoints.AddRange(GameObject.FindGameObjectsWithTag("Waypoint"));
        if (player)
        {
            allWaypoints.AddRange(GameObject.FindGameObjectsWithTag("PlayerWaypoint"));
        }
        List<GameObject> list = new List<GameObject>();
        for (int i = 0; i < allWaypoints.Count; i++)
        {
            _rayDirection = allWaypoints[i].transform.position - actualPos.position;
            if (Physics.Raycast(actualPos.position, _rayDirection, out _hit, Vector3.Distance(allWaypoints[i].transform.position, actualPos.position), layerMask ))
            {
                if (_hit.transform.gameObject.tag == "Terrain")
                {
                    continue;
                }
            }
            list.Add(allWaypoints[i]);
        }
        return list;
    }
    public Transform GetRandomNearWaypoint(Transform actualPos, bool player)
    {
        // It tries random accessible waypoints until one is far enough away and has a trigger.
        List<GameObject> availableWaypoints = getNeighbourNodes(actualPos, player);

        Transform chosenWaypoint = null;

        // Each rejected candidate is removed, so the loop ends after at most one try per waypoint
        // and returns null if none fits.
        while (availableWaypoints.Count > 0 && chosenWaypoint == null)
        {
            Transform proposedWaypoint = availableWaypoints[Random.Range(0, availableWaypoints.Count)].transform;
            // A candidate must be more than 3 units away and have a sibling named Trigger under
            // its parent; a waypoint without a parent is not handled here.
            if ((Vector3.Distance(actualPos.position, proposedWaypoint.position) > 3f
                && proposedWaypoint.transform.parent.FindChild("Trigger")!=null))
            {
                chosenWaypoint = proposedWaypoint;
            }
            else
            {
                availableWaypoints.Remove(proposedWaypoint.gameObject);
            }
        }
        return chosenWaypoint;
    }

    // Gets the full path to the destination.
	public string GetFullPath(int currentNode)
	{
		string append=string.Empty;
		append=waypoints[currentNode].name;

		while(currentNode!=-1)
		{
			if(path[currentNode]!=-1)
			{
                append = waypoints[path[currentNode]].name + " -> " + append;
                Debug.DrawLine(waypoints[path[currentNode]].transform.position, 
                    waypoints[currentNode].transform.position,Color.green,9999);
			}
			currentNode=path[currentNode];
		}
		return append;
	}
    /// <summary>
    /// Same walk starting at the objective, so it needs a successful CustomAPath run first or the
    /// lookup has no key.
    /// </summary>
    public string GetFullPath()
    {
        int currentNode = waypoints.Count-1;
        string append = string.Empty;
        append = waypoints[currentNode].name;

        while (currentNode != -1)
        {
            if (path[currentNode] != -1)
            {
                append = waypoints[path[currentNode]].name + " -> " + append;
                DebugManager.Instance.PathfindingDebug("Showing colored path");
                Debug.DrawLine(waypoints[path[currentNode]].transform.position,
                    waypoints[currentNode].transform.position, Color.green,10);
            }
            currentNode = path[currentNode];
        }
        return append;
    }

    /// <summary>
    /// Follows parents until the node whose parent is the creature, giving the first step to take.
    /// If the given node is the start itself, the loop never ends.
    /// </summary>
    public GameObject GetNextWaypoint(int currentNode)
    {

        while (true)
        {
            if (path[currentNode] == 0)
                return waypoints[currentNode];
            else
                currentNode = path[currentNode];
        }
    }
    public GameObject GetNextWaypoint()
    {
        int currentNode = waypoints.Count - 1;

        while (true)
        {
            if (path[currentNode] == 0)
                return waypoints[currentNode];
            else
                currentNode = path[currentNode];
        }
    }
}
