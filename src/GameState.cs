/// <summary>
/// The game starts in the menu, the static field's default value.
/// </summary>
public enum GameState {
	menu,
	prestart,
	playing,
	gameOver,
	shop
}
