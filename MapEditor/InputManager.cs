using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

/// <summary>
/// Reads the controlling player's pad and the keyboard once a frame, so screens can ask for
/// presses: "triggered" means down this frame and up the frame before.
/// </summary>
public static class InputManager
{
    public enum Action { Ok, Back, CursorUp, CursorDown, CursorLeft, CursorRight }

    /// <summary>Stick and trigger travel past which they count as pressed.</summary>
    private const float Threshold = 0.5f;

    public static PlayerIndex controllingPlayer = PlayerIndex.One;
    public static GamePadState CurrentGamePadState;
    private static GamePadState lastGamePadState;
    private static KeyboardState currentKeyboardState, lastKeyboardState;
    private static double vibrationLeft;

    public static void Initialize()
    {
        controllingPlayer = PlayerIndex.One;
        CurrentGamePadState = lastGamePadState = new GamePadState();
        currentKeyboardState = lastKeyboardState = new KeyboardState();
    }

    public static void setControllingPlayer(PlayerIndex player)
    {
        controllingPlayer = player;
    }

    public static void Update(GameTime gameTime)
    {
        lastGamePadState = CurrentGamePadState;
        CurrentGamePadState = GamePad.GetState(controllingPlayer);
        lastKeyboardState = currentKeyboardState;
        currentKeyboardState = Keyboard.GetState();

        // The motors stop once the vibration's time has run out.
        if (vibrationLeft > 0)
        {
            vibrationLeft -= gameTime.ElapsedGameTime.TotalMilliseconds;
            if (vibrationLeft <= 0) GamePad.SetVibration(controllingPlayer, 0f, 0f);
        }
    }

    private static bool IsButtonTriggered(Buttons button)
    {
        return CurrentGamePadState.IsButtonDown(button) && !lastGamePadState.IsButtonDown(button);
    }

    private static bool IsCrossed(float now, float last)
    {
        return now > Threshold && last <= Threshold;
    }

    /// <summary>Ok is A; Back is B or Back; the cursor moves with the D-pad or the left stick.</summary>
    public static bool IsActionTriggered(Action action)
    {
        Vector2 stick = CurrentGamePadState.ThumbSticks.Left, lastStick = lastGamePadState.ThumbSticks.Left;
        switch (action)
        {
            case Action.Ok: return IsButtonTriggered(Buttons.A);
            case Action.Back: return IsButtonTriggered(Buttons.B) || IsButtonTriggered(Buttons.Back);
            case Action.CursorUp: return IsButtonTriggered(Buttons.DPadUp) || IsCrossed(stick.Y, lastStick.Y);
            case Action.CursorDown: return IsButtonTriggered(Buttons.DPadDown) || IsCrossed(-stick.Y, -lastStick.Y);
            case Action.CursorLeft: return IsButtonTriggered(Buttons.DPadLeft) || IsCrossed(-stick.X, -lastStick.X);
            default: return IsButtonTriggered(Buttons.DPadRight) || IsCrossed(stick.X, lastStick.X);
        }
    }

    public static bool IsGamePadATriggered() { return IsButtonTriggered(Buttons.A); }

    public static bool IsGamePadBTriggered() { return IsButtonTriggered(Buttons.B); }

    public static bool IsGamePadYTriggered() { return IsButtonTriggered(Buttons.Y); }

    public static bool IsGamePadLeftTriggerTriggered()
    {
        return IsCrossed(CurrentGamePadState.Triggers.Left, lastGamePadState.Triggers.Left);
    }

    public static bool IsKeyTriggered(Keys key)
    {
        return currentKeyboardState.IsKeyDown(key) && !lastKeyboardState.IsKeyDown(key);
    }

    /// <summary>Runs the motors for the given time; Update stops them.</summary>
    public static void setVibration(float leftMotor, float rightMotor, int durationMs)
    {
        GamePad.SetVibration(controllingPlayer, leftMotor, rightMotor);
        vibrationLeft = durationMs;
    }
}
