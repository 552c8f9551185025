namespace TabTale.Zenmenia
{
    /// <summary>
    /// A role's element under the Role scene's UI root ("sceneuiroot"), with the character type it stands
    /// for: picking that role's doll sends it with GameRoleUiSwitchButtonSignal.
    /// </summary>
    public class GameHomeCharacterView : GameView
    {
        public GameCharacterTypes characterType;
    }
}
