using System.Collections;

/// <summary>
/// Orders players by score, highest first.
/// </summary>
public class PlayerSortReverserClass : IComparer {
	int IComparer.Compare(object x, object y){
		return ((PhotonPlayer)y).GetScore ().CompareTo (((PhotonPlayer)x).GetScore ());
	}
}
