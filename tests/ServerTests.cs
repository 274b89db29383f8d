using System.Globalization;
using Xunit;

public class ServerTests
{
    [Fact]
    public void EachKindOfPacketActsOnThePCWhateverItsDecimalSeparator()
    {
        // A culture with decimal commas. Packets still use points and must parse the same.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        using (Play server = new Play("ServerScene"))
        {
            // A tilt of 0.5 moves the pointer 5, with y negated.
            Assert.Contains("Pointer moved by 5,-5", server.Type("Server HandlePacket 0.5,0.5"));
            // A positive code presses and the matching negative code releases. 112 and 113 are the
            // mouse buttons, other codes are keys.
            Assert.Contains("Left button down", server.Type("Server HandlePacket 0,0,112"));
            Assert.Contains("Left button up", server.Type("Server HandlePacket 0,0,-112"));
            Assert.Contains("Right button down", server.Type("Server HandlePacket 0,0,113"));
            Assert.Contains("Right button up", server.Type("Server HandlePacket 0,0,-113"));
            Assert.Contains("Key down VK_A", server.Type("Server HandlePacket 0,0,65"));
            Assert.Contains("Key up VK_A", server.Type("Server HandlePacket 0,0,-65"));
            // "k" packets carry a character code to type; code 8 becomes a backspace.
            Assert.Contains("Typed 'a'", server.Type("Server HandlePacket k,97"));
            Assert.Contains("Key pressed BACK", server.Type("Server HandlePacket k,8"));
        }
    }

    [Fact]
    public void SettingsSetSpeedSmoothingAndMode()
    {
        using (Play server = new Play("ServerScene"))
        {
            // Trackpad mode, sensitivity 1 (three times), no smoothing: a drag of 3 moves 9.
            server.Type("Server HandlePacket u,1,0,t");
            Assert.Contains("Pointer moved by 9,0", server.Type("Server HandlePacket 3,0"));
            // Sensitivity 0 still moves; full smoothing keeps the previous motion.
            server.Type("Server HandlePacket u,0,1, ");
            Assert.Contains("Pointer moved by 9,0", server.Type("Server HandlePacket 0,1"));
            // Outside trackpad mode, with no smoothing, 1 in y moves the pointer -10.
            server.Type("Server HandlePacket u,0,0, ");
            Assert.Contains("Pointer moved by 0,-10", server.Type("Server HandlePacket 0,1"));
        }
    }
}

public class ServerStartTests
{
    [Fact]
    public void ServerShowsItsIdListensAndTogglesTheDisableScreen()
    {
        using (Play server = new Play("ServerScene"))
        {
            server.Run(0.2f);
            Assert.Matches("^(NOT CONNECTED TO NETWORK|ID: [0-9]{3})$", server.Get<UnityEngine.UI.Text>("IPText").text);
            using (var ping = new System.Net.Sockets.TcpClient())
                ping.Connect("127.0.0.1", 40780);
            server.Type("Server ToggleEnabled");
            Assert.NotNull(UnityEngine.GameObject.Find("DisableScreen"));
        }
    }

    [Fact]
    public void CursorOverlayAndHotspotFailuresAreLoggedAndTheServerGoesOn()
    {
        using (Play server = new Play("ServerScene"))
        {
            // The overlay tool's launch is logged, and 1 and 2 select different cursor arguments.
            Assert.Contains("CursorOverride.exe", server.Type("Server UpdateCursor 1"));
            Assert.Contains("Server.cursorArg = reddot.png center", server.Type("Server cursorArg"));
            server.Type("Server UpdateCursor 2");
            Assert.Contains("Server.cursorArg = classic.png right", server.Type("Server cursorArg"));
            Assert.Contains("SwitchOnHotspot.bat", server.Type("Server StartHotspot"));
            Assert.Contains("SwitchOffHotspot.bat", server.Type("Server StopHotspot"));
            // After the failed launches the server still handles packets.
            Assert.Contains("Left button down", server.Type("Server HandlePacket 0,0,112"));
        }
    }
}
