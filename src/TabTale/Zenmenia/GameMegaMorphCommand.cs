/*
 * Puts the face the player designed (GameData.DesignFaceDataDic) on a character: GameMorphController
 * sets the MegaMorph channels of its head and eye meshes when it hears setTargetMorphValueSignal.
 */
namespace TabTale.Zenmenia
{
    public class GameMegaMorphCommand : GameDesignCommand
    {
        protected override void Design()
        {
            gameData.setTargetMorphValueSignal.Dispatch(characterController.transform);
        }
    }
}
