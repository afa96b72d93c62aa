// Stand-in for Unity's NavMeshSurface (NavMeshComponents package), with the game's own addition
// MY_UpdateNavMesh. The stand-in NavMesh treats the whole world as walkable, so a surface has
// nothing to bake: building and updating keep no data.
namespace UnityEngine.AI
{
	public class NavMeshSurface : MonoBehaviour
	{
		public CollectObjects collectObjects = CollectObjects.All;

		public void BuildNavMesh()
		{
		}

		public void MY_UpdateNavMesh()
		{
		}
	}
}
