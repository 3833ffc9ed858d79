/*
 * Picks a prefab according to detailType. Environment takes a random environment detail, falling
 * back to MapManager's EventTrigger. Paper takes a random paper detail, and Chalk takes
 * WallMarkings when a chalk detail name is available. The chosen prefab is cloned under this
 * transform with the prefab's own local position, rotation and name. A clone carrying GateDetail
 * stays active and removes this object's LOD component; any other clone is deactivated.
 */
using UnityEngine;

public class DetailSpawn : MonoBehaviour
{
    [SerializeField]
    public enum DetailType{ Environment, Paper, Chalk };
    public DetailType detailType;

    // Use this for initialization
    void Start ()
    {
        GameObject go = null;
        switch(detailType)
        {
            case DetailType.Environment:
                go = DetailManager.Instance.GetRandomEnvDetail() as GameObject;
                if(go == null)
                {
                    go = MapManager.Instance.EventTrigger;
                }
                break;
            case DetailType.Paper:
                go = DetailManager.Instance.GetRandomPaperDetail() as GameObject;
                break;
            case DetailType.Chalk:
                if(DetailManager.Instance.GetRandomChalkDetail(true) != string.Empty)
                    go = MapManager.Instance.WallMarkings;
                break;
            default:
                go = MapManager.Instance.EventTrigger;
                break;
        }
        
        // Paper and Chalk can yield nothing, and then no clone is made.
        if(go == null)
            return;
        
        GameObject spawnedDetail = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
        // Instantiate appends "(Clone)" to the name, so the prefab's name is copied back.
        spawnedDetail.name = go.name;
        spawnedDetail.transform.parent = transform;
        // The local pose is set after parenting, so the prefab's offsets apply relative to this
        // transform.
        spawnedDetail.transform.localPosition = go.transform.localPosition;
        spawnedDetail.transform.localRotation = go.transform.localRotation;

        if(spawnedDetail.GetComponent<GateDetail>() != null)
            Destroy(transform.GetComponent<LOD>());
        else
            spawnedDetail.SetActive(false);
    }
}
