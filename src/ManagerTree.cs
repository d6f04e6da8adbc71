/*
 * Shows background trees at random intervals from a pool of four instances, two of each of two
 * prefabs. startCreatingTrees starts a coroutine that waits 3 to 15 seconds, activates an inactive
 * tree of a randomly chosen type, and restarts itself until the game is over.
 */
using UnityEngine;
using System.Collections;

public class ManagerTree : MonoBehaviour {
	#region constants
	public const int MAX_TREES = 4;
	#endregion
	#region singleton
	private static ManagerTree _instance;
	public static ManagerTree instance { get { return _instance; } }
	#endregion
	public GameObject[] treeTypes = new GameObject[2];
	private GameObject[] trees = new GameObject[MAX_TREES];
	
	public GameObject[] xTrees { get { return trees; } }
	
	#region variables
	#endregion
	#region funcs
	public void startCreatingTrees() {
		StartCoroutine(processCreateTrees());
	}
	#endregion
	#region coroutines
	private IEnumerator processCreateTrees() {
		yield return new WaitForSeconds(Random.Range(3f,15f));
		
		// Indices 0 and 1 hold the first prefab and 2 and 3 the second. If both trees of the
		// chosen type are active, nothing appears this round.
		if(Random.Range(0,2) == 0) {
			for(int i=0;i<2;i++) {
				if(!trees[i].activeSelf) {
					trees[i].SetActive(true);

					break;
				}
			}
		} else {
			for(int i=2;i<4;i++) {
				if(!trees[i].activeSelf) {
					trees[i].SetActive(true);
					
					break;
				}
			}
		}
		
		if(!ManagerGame.instance.isGameOver) {
			StartCoroutine(processCreateTrees());
		}
	}
	#endregion
	
	private void Start () {
		if(_instance == null) {
			_instance = this;

			for(int i=0;i<MAX_TREES;i++) {
				// The index split here must match the ranges used in processCreateTrees.
				if(i < 2) {
					trees[i] = Instantiate(treeTypes[0]);
				} else {
					trees[i] = Instantiate(treeTypes[1]);
				}
				trees[i].name = "zTree";
			}
		} else {
			Destroy(this.gameObject);
		}
	}	
}
