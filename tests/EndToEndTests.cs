using Xunit;

public class EndToEndTests
{
    [Fact]
    public void PhoneConnectsAndDisconnectsOrPauses()
    {
        // Both players start connected, and each is disposed when the block ends.
        var (server, phone) = Running.Connected();
        using (server)
        using (phone)
        {
            // A field typed with no value prints its current value. The phone's ID here is 001.
            phone.Type("IPInput text");
            phone.WaitFor("IPInput.text = 001");
            server.Type("ConnectedText text");
            server.WaitFor("ConnectedText.text = Client Connected!");
            phone.Type("MainCamera Disconnect");
            phone.WaitFor("Toast: Disconnecting...");
            server.WaitFor("Client DISCONNECTED!");
            server.Type("ConnectedText text");
            server.WaitFor("ConnectedText.text = Client NOT Connected!");
            phone.Type("SubmitButton OnPointerClick");
            phone.WaitFor("Toast: Connected To Server!");
            server.WaitFor("Client CONNECTED!");
            phone.Type("MainCamera OnApplicationPause true");
            server.WaitFor("Client DISCONNECTED!");
        }
    }

    [Fact]
    public void TiltMovesThePointer()
    {
        var (server, phone) = Running.Connected();
        using (server)
        using (phone)
        {
            // The tilt is applied every frame. Successive moves grow, 2 and then 3 across, and the
            // y comes out negated.
            phone.Type("Input acceleration 0.3,0.2,0");
            server.WaitFor("Pointer moved by 2,-3");
            server.WaitFor("Pointer moved by 3,-4");
        }
    }

    [Fact]
    public void TrackpadDragsTapsAndHolds()
    {
        var (server, phone) = Running.Connected();
        using (server)
        using (phone)
        {
            phone.Type("MainCamera ToggleMousepad");
            server.WaitFor("trackpad True");
            phone.Type("MainCamera OnDragged 30,0");
            server.WaitFor("Pointer moved by ");
            // WaitFor returns what was printed before its match, here the x of the drag's move,
            // which has to be positive.
            Assert.True(int.Parse(server.WaitFor(",0 to")) > 0);
            phone.Type("MainCamera OnDown");
            phone.Type("MainCamera OnUp");
            server.WaitFor("Left button down");
            server.WaitFor("Left button up");
            // A second press within 0.4 s of the first is held until it is released.
            phone.Type("MainCamera OnDown");
            server.WaitFor("Left button down");
            phone.Type("MainCamera OnDragged 0,30");
            // The drag during the held second press must not release the button.
            Assert.DoesNotContain("Left button up", server.WaitFor(",-"));
            phone.Type("MainCamera OnUp");
            server.WaitFor("Left button up");
        }
    }

    [Fact]
    public void ButtonsAndVolumeKeysPressAndReleaseTheirKeys()
    {
        var (server, phone) = Running.Connected();
        using (server)
        using (phone)
        {
            phone.Type("MainCamera Button2Pressed");
            server.WaitFor("Right button down");
            phone.Type("MainCamera Button2Released");
            server.WaitFor("Right button up");
            phone.Type("MainCamera VolumeDownPressed");
            server.WaitFor("Key down DOWN");
            phone.Type("MainCamera VolumeDownReleased");
            server.WaitFor("Key up DOWN");
        }
    }

    [Fact]
    public void TypedCharactersAreTypedOnThePC()
    {
        var (server, phone) = Running.Connected();
        using (server)
        using (phone)
        {
            phone.Type("MainCamera ClearText");
            // The field keeps a leading space. Each character added after it is typed on the PC.
            phone.Type("TextInput text  a");
            phone.Type("TextInput text  ab");
            server.WaitFor("Typed 'a'");
            server.WaitFor("Typed 'b'");
            // Removing text sends a backspace.
            phone.Type("TextInput text ");
            server.WaitFor("Key pressed BACK");
        }
    }

    [Fact]
    public void SettingsAreSentToTheServerEvenFromAPhoneWithDecimalCommas()
    {
        // The phone's locale writes decimal commas, yet the server must still read the settings as
        // numbers.
        var (server, phone) = Running.Connected("de_DE.UTF-8");
        using (server)
        using (phone)
        {
            phone.Type("SensitivitySlider value 1");
            server.WaitFor("Settings: sensitivity 1, smoothing 0.5, trackpad False");
            phone.Type("MainCamera ToggleMousepad");
            server.WaitFor("Settings: sensitivity 1, smoothing 0.5, trackpad True");
            phone.Type("MainCamera ResetSensitivitySmoothing");
            server.WaitFor("Settings: sensitivity 0, smoothing 0.5, trackpad True");
        }
    }
}
