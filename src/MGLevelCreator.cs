using UnityEngine;

public class MGLevelCreator : PiecesCreator
{
    //each platform is named by its number
    protected override void Lay(int num, float y){
        Place(0, y).name = num.ToString();
    }
}
