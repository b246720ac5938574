/// <summary>
/// Opening picks story text from the current state and switches to Story, saving the old state.
/// Continuing restores it and goes to high scores after a win or loss, otherwise to the start
/// screen.
/// </summary>
public class StoryScreen : GenericWindow
{
public MessageBox messageBox;

private State oldState;

public override void Open()
{
base.Open();
string text = string.Empty;
switch (gameManager.state)
{
case State.Win:
text = textManager.GetText("StoryWin");
break;
case State.Lose:
text = textManager.GetText("StoryLose");
break;
default:
text = textManager.GetText("StoryStart");
break;
}
messageBox.text = text;
oldState = gameManager.state;
gameManager.state = State.Story;
}

public void OnContinue()
{
gameManager.state = oldState;
switch (oldState)
{
case State.Lose:
case State.Win:
gameManager.DisplayHighScores();
break;
default:
screenManager.Open((int)Screens.Start);
break;
}
}
}
