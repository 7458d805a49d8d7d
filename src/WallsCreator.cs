using UnityEngine;

public class WallsCreator : PiecesCreator
{
    [SerializeField] private float wallX = 5;

    //a wall piece on each side
    protected override void Lay(int num, float y){
        Place(-wallX, y);
        Place(wallX, y);
    }
}
