// Stand-in for the Windows input simulator library: no InputSimulator package is served, and
// this machine has no Windows desktop. It has only the members ServerMain calls; it keeps the
// pointer position and prints each action to standard output.
using System;

namespace WindowsInput
{
    /// <summary>
    /// The Windows virtual-key values that the project relies on.
    /// </summary>
    public enum VirtualKeyCode : ushort
    {
        BACK = 8, RETURN = 13, SHIFT = 16, ESCAPE = 27, SPACE = 32,
        LEFT = 37, UP = 38, RIGHT = 39, DOWN = 40,
        VK_0 = 48, VK_1, VK_2, VK_3, VK_4, VK_5, VK_6, VK_7, VK_8, VK_9,
        VK_A = 65, VK_B, VK_C, VK_D, VK_E, VK_F, VK_G, VK_H, VK_I, VK_J, VK_K, VK_L, VK_M,
        VK_N, VK_O, VK_P, VK_Q, VK_R, VK_S, VK_T, VK_U, VK_V, VK_W, VK_X, VK_Y, VK_Z,
        F1 = 112, F2 = 113
    }

    public class InputSimulator
    {
        public MouseSimulator Mouse = new MouseSimulator();
        public KeyboardSimulator Keyboard = new KeyboardSimulator();
    }

    public class MouseSimulator
    {
        public static int X, Y;

        public void MoveMouseBy(int pixelDeltaX, int pixelDeltaY)
        {
            X += pixelDeltaX;
            Y += pixelDeltaY;
            Console.WriteLine("Pointer moved by {0},{1} to {2},{3}", pixelDeltaX, pixelDeltaY, X, Y);
        }

        public void LeftButtonDown() { Console.WriteLine("Left button down"); }
        public void LeftButtonUp() { Console.WriteLine("Left button up"); }
        public void RightButtonDown() { Console.WriteLine("Right button down"); }
        public void RightButtonUp() { Console.WriteLine("Right button up"); }
    }

    public class KeyboardSimulator
    {
        public void KeyDown(VirtualKeyCode keyCode) { Console.WriteLine("Key down " + keyCode); }
        public void KeyUp(VirtualKeyCode keyCode) { Console.WriteLine("Key up " + keyCode); }
        public void KeyPress(VirtualKeyCode keyCode) { Console.WriteLine("Key pressed " + keyCode); }
        public void TextEntry(char character) { Console.WriteLine("Typed '" + character + "'"); }
    }
}
