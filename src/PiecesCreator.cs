using UnityEngine;
using System.Collections.Generic;

//lays pieces from a prefab upward from its own position
public abstract class PiecesCreator : MonoBehaviour
{
    [SerializeField] protected GameObject PiecePre;
    [SerializeField] protected int count = 20;
    [SerializeField] protected float gap = 3;
    private List<GameObject> pieces = new List<GameObject>();

    void Start()
    {
        Reset();
    }

    //destroying what was laid before and laying again from the start
    public void Reset(){
        foreach (GameObject piece in pieces){
            Destroy(piece);
        }
        pieces.Clear();
        for (int i = 1; i <= count; i++){
            Lay(i, i * gap);
        }
    }

    protected abstract void Lay(int num, float y);

    protected GameObject Place(float x, float y){
        GameObject piece = Instantiate(PiecePre, transform);
        piece.transform.localPosition = new Vector3(x, y, 0);
        pieces.Add(piece);
        return piece;
    }
}
