namespace TabTale.Zenmenia
{
    /// <summary>
    /// Marks a role's doll in the Role scene with the character type it stands for.
    /// </summary>
    public class GameHomeCharacterView : GameView
    {
        public GameCharacterTypes characterType;
    }
}
