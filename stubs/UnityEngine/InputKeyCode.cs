// Stand-in for the Unity engine: KeyCode, numbered as Unity numbers its keys.

namespace UnityEngine
{
    /// <summary>
    /// The keys, mouse buttons and joystick buttons, with Unity's numbers (the game stores them by name and value).
    /// </summary>
    public enum KeyCode
    {
        /// <summary>No key.</summary>
        None = 0,
        /// <summary>Backspace.</summary>
        Backspace = 8,
        /// <summary>Forward delete.</summary>
        Delete = 127,
        /// <summary>Tab.</summary>
        Tab = 9,
        /// <summary>Clear.</summary>
        Clear = 12,
        /// <summary>Return.</summary>
        Return = 13,
        /// <summary>Pause on PC machines.</summary>
        Pause = 19,
        /// <summary>Escape.</summary>
        Escape = 27,
        /// <summary>Space bar.</summary>
        Space = 32,
        /// <summary>Numeric keypad 0.</summary>
        Keypad0 = 256,
        /// <summary>Numeric keypad 1.</summary>
        Keypad1 = 257,
        /// <summary>Numeric keypad 2.</summary>
        Keypad2 = 258,
        /// <summary>Numeric keypad 3.</summary>
        Keypad3 = 259,
        /// <summary>Numeric keypad 4.</summary>
        Keypad4 = 260,
        /// <summary>Numeric keypad 5.</summary>
        Keypad5 = 261,
        /// <summary>Numeric keypad 6.</summary>
        Keypad6 = 262,
        /// <summary>Numeric keypad 7.</summary>
        Keypad7 = 263,
        /// <summary>Numeric keypad 8.</summary>
        Keypad8 = 264,
        /// <summary>Numeric keypad 9.</summary>
        Keypad9 = 265,
        /// <summary>Numeric keypad '.'.</summary>
        KeypadPeriod = 266,
        /// <summary>Numeric keypad '/'.</summary>
        KeypadDivide = 267,
        /// <summary>Numeric keypad '*'.</summary>
        KeypadMultiply = 268,
        /// <summary>Numeric keypad '-'.</summary>
        KeypadMinus = 269,
        /// <summary>Numeric keypad '+'.</summary>
        KeypadPlus = 270,
        /// <summary>Numeric keypad enter.</summary>
        KeypadEnter = 271,
        /// <summary>Numeric keypad '='.</summary>
        KeypadEquals = 272,
        /// <summary>Up arrow.</summary>
        UpArrow = 273,
        /// <summary>Down arrow.</summary>
        DownArrow = 274,
        /// <summary>Right arrow.</summary>
        RightArrow = 275,
        /// <summary>Left arrow.</summary>
        LeftArrow = 276,
        /// <summary>Insert.</summary>
        Insert = 277,
        /// <summary>Home.</summary>
        Home = 278,
        /// <summary>End.</summary>
        End = 279,
        /// <summary>Page up.</summary>
        PageUp = 280,
        /// <summary>Page down.</summary>
        PageDown = 281,
        /// <summary>Function key F1.</summary>
        F1 = 282,
        /// <summary>Function key F2.</summary>
        F2 = 283,
        /// <summary>Function key F3.</summary>
        F3 = 284,
        /// <summary>Function key F4.</summary>
        F4 = 285,
        /// <summary>Function key F5.</summary>
        F5 = 286,
        /// <summary>Function key F6.</summary>
        F6 = 287,
        /// <summary>Function key F7.</summary>
        F7 = 288,
        /// <summary>Function key F8.</summary>
        F8 = 289,
        /// <summary>Function key F9.</summary>
        F9 = 290,
        /// <summary>Function key F10.</summary>
        F10 = 291,
        /// <summary>Function key F11.</summary>
        F11 = 292,
        /// <summary>Function key F12.</summary>
        F12 = 293,
        /// <summary>Function key F13.</summary>
        F13 = 294,
        /// <summary>Function key F14.</summary>
        F14 = 295,
        /// <summary>Function key F15.</summary>
        F15 = 296,
        /// <summary>The '0' key on the top of the alphanumeric keyboard.</summary>
        Alpha0 = 48,
        /// <summary>The '1' key on the top of the alphanumeric keyboard.</summary>
        Alpha1 = 49,
        /// <summary>The '2' key on the top of the alphanumeric keyboard.</summary>
        Alpha2 = 50,
        /// <summary>The '3' key on the top of the alphanumeric keyboard.</summary>
        Alpha3 = 51,
        /// <summary>The '4' key on the top of the alphanumeric keyboard.</summary>
        Alpha4 = 52,
        /// <summary>The '5' key on the top of the alphanumeric keyboard.</summary>
        Alpha5 = 53,
        /// <summary>The '6' key on the top of the alphanumeric keyboard.</summary>
        Alpha6 = 54,
        /// <summary>The '7' key on the top of the alphanumeric keyboard.</summary>
        Alpha7 = 55,
        /// <summary>The '8' key on the top of the alphanumeric keyboard.</summary>
        Alpha8 = 56,
        /// <summary>The '9' key on the top of the alphanumeric keyboard.</summary>
        Alpha9 = 57,
        /// <summary>Exclamation mark.</summary>
        Exclaim = 33,
        /// <summary>Double quote.</summary>
        DoubleQuote = 34,
        /// <summary>Hash.</summary>
        Hash = 35,
        /// <summary>Dollar sign.</summary>
        Dollar = 36,
        /// <summary>Ampersand.</summary>
        Ampersand = 38,
        /// <summary>Quote.</summary>
        Quote = 39,
        /// <summary>Left parenthesis.</summary>
        LeftParen = 40,
        /// <summary>Right parenthesis.</summary>
        RightParen = 41,
        /// <summary>Asterisk.</summary>
        Asterisk = 42,
        /// <summary>Plus.</summary>
        Plus = 43,
        /// <summary>Comma.</summary>
        Comma = 44,
        /// <summary>Minus.</summary>
        Minus = 45,
        /// <summary>Period.</summary>
        Period = 46,
        /// <summary>Slash.</summary>
        Slash = 47,
        /// <summary>Colon.</summary>
        Colon = 58,
        /// <summary>Semicolon.</summary>
        Semicolon = 59,
        /// <summary>Less than.</summary>
        Less = 60,
        /// <summary>Equals.</summary>
        Equals = 61,
        /// <summary>Greater than.</summary>
        Greater = 62,
        /// <summary>Question mark.</summary>
        Question = 63,
        /// <summary>At sign.</summary>
        At = 64,
        /// <summary>Left square bracket.</summary>
        LeftBracket = 91,
        /// <summary>Backslash.</summary>
        Backslash = 92,
        /// <summary>Right square bracket.</summary>
        RightBracket = 93,
        /// <summary>Caret.</summary>
        Caret = 94,
        /// <summary>Underscore.</summary>
        Underscore = 95,
        /// <summary>Back quote.</summary>
        BackQuote = 96,
        /// <summary>The 'a' key.</summary>
        A = 97,
        /// <summary>The 'b' key.</summary>
        B = 98,
        /// <summary>The 'c' key.</summary>
        C = 99,
        /// <summary>The 'd' key.</summary>
        D = 100,
        /// <summary>The 'e' key.</summary>
        E = 101,
        /// <summary>The 'f' key.</summary>
        F = 102,
        /// <summary>The 'g' key.</summary>
        G = 103,
        /// <summary>The 'h' key.</summary>
        H = 104,
        /// <summary>The 'i' key.</summary>
        I = 105,
        /// <summary>The 'j' key.</summary>
        J = 106,
        /// <summary>The 'k' key.</summary>
        K = 107,
        /// <summary>The 'l' key.</summary>
        L = 108,
        /// <summary>The 'm' key.</summary>
        M = 109,
        /// <summary>The 'n' key.</summary>
        N = 110,
        /// <summary>The 'o' key.</summary>
        O = 111,
        /// <summary>The 'p' key.</summary>
        P = 112,
        /// <summary>The 'q' key.</summary>
        Q = 113,
        /// <summary>The 'r' key.</summary>
        R = 114,
        /// <summary>The 's' key.</summary>
        S = 115,
        /// <summary>The 't' key.</summary>
        T = 116,
        /// <summary>The 'u' key.</summary>
        U = 117,
        /// <summary>The 'v' key.</summary>
        V = 118,
        /// <summary>The 'w' key.</summary>
        W = 119,
        /// <summary>The 'x' key.</summary>
        X = 120,
        /// <summary>The 'y' key.</summary>
        Y = 121,
        /// <summary>The 'z' key.</summary>
        Z = 122,
        /// <summary>Num lock.</summary>
        Numlock = 300,
        /// <summary>Caps lock.</summary>
        CapsLock = 301,
        /// <summary>Scroll lock.</summary>
        ScrollLock = 302,
        /// <summary>Right shift.</summary>
        RightShift = 303,
        /// <summary>Left shift.</summary>
        LeftShift = 304,
        /// <summary>Right control.</summary>
        RightControl = 305,
        /// <summary>Left control.</summary>
        LeftControl = 306,
        /// <summary>Right alt.</summary>
        RightAlt = 307,
        /// <summary>Left alt.</summary>
        LeftAlt = 308,
        /// <summary>Left command key.</summary>
        LeftCommand = 310,
        /// <summary>Left command key.</summary>
        LeftApple = 310,
        /// <summary>Left Windows key.</summary>
        LeftWindows = 311,
        /// <summary>Right command key.</summary>
        RightCommand = 309,
        /// <summary>Right command key.</summary>
        RightApple = 309,
        /// <summary>Right Windows key.</summary>
        RightWindows = 312,
        /// <summary>Alt Gr.</summary>
        AltGr = 313,
        /// <summary>Help.</summary>
        Help = 315,
        /// <summary>Print.</summary>
        Print = 316,
        /// <summary>Sys Req.</summary>
        SysReq = 317,
        /// <summary>Break.</summary>
        Break = 318,
        /// <summary>Menu.</summary>
        Menu = 319,
        /// <summary>Mouse button 0.</summary>
        Mouse0 = 323,
        /// <summary>Mouse button 1.</summary>
        Mouse1 = 324,
        /// <summary>Mouse button 2.</summary>
        Mouse2 = 325,
        /// <summary>Mouse button 3.</summary>
        Mouse3 = 326,
        /// <summary>Mouse button 4.</summary>
        Mouse4 = 327,
        /// <summary>Mouse button 5.</summary>
        Mouse5 = 328,
        /// <summary>Mouse button 6.</summary>
        Mouse6 = 329,
        /// <summary>Button 0 on any joystick.</summary>
        JoystickButton0 = 330,
        /// <summary>Button 1 on any joystick.</summary>
        JoystickButton1 = 331,
        /// <summary>Button 2 on any joystick.</summary>
        JoystickButton2 = 332,
        /// <summary>Button 3 on any joystick.</summary>
        JoystickButton3 = 333,
        /// <summary>Button 4 on any joystick.</summary>
        JoystickButton4 = 334,
        /// <summary>Button 5 on any joystick.</summary>
        JoystickButton5 = 335,
        /// <summary>Button 6 on any joystick.</summary>
        JoystickButton6 = 336,
        /// <summary>Button 7 on any joystick.</summary>
        JoystickButton7 = 337,
        /// <summary>Button 8 on any joystick.</summary>
        JoystickButton8 = 338,
        /// <summary>Button 9 on any joystick.</summary>
        JoystickButton9 = 339,
        /// <summary>Button 10 on any joystick.</summary>
        JoystickButton10 = 340,
        /// <summary>Button 11 on any joystick.</summary>
        JoystickButton11 = 341,
        /// <summary>Button 12 on any joystick.</summary>
        JoystickButton12 = 342,
        /// <summary>Button 13 on any joystick.</summary>
        JoystickButton13 = 343,
        /// <summary>Button 14 on any joystick.</summary>
        JoystickButton14 = 344,
        /// <summary>Button 15 on any joystick.</summary>
        JoystickButton15 = 345,
        /// <summary>Button 16 on any joystick.</summary>
        JoystickButton16 = 346,
        /// <summary>Button 17 on any joystick.</summary>
        JoystickButton17 = 347,
        /// <summary>Button 18 on any joystick.</summary>
        JoystickButton18 = 348,
        /// <summary>Button 19 on any joystick.</summary>
        JoystickButton19 = 349,
        /// <summary>Button 0 on joystick 1.</summary>
        Joystick1Button0 = 350,
        /// <summary>Button 1 on joystick 1.</summary>
        Joystick1Button1 = 351,
        /// <summary>Button 2 on joystick 1.</summary>
        Joystick1Button2 = 352,
        /// <summary>Button 3 on joystick 1.</summary>
        Joystick1Button3 = 353,
        /// <summary>Button 4 on joystick 1.</summary>
        Joystick1Button4 = 354,
        /// <summary>Button 5 on joystick 1.</summary>
        Joystick1Button5 = 355,
        /// <summary>Button 6 on joystick 1.</summary>
        Joystick1Button6 = 356,
        /// <summary>Button 7 on joystick 1.</summary>
        Joystick1Button7 = 357,
        /// <summary>Button 8 on joystick 1.</summary>
        Joystick1Button8 = 358,
        /// <summary>Button 9 on joystick 1.</summary>
        Joystick1Button9 = 359,
        /// <summary>Button 10 on joystick 1.</summary>
        Joystick1Button10 = 360,
        /// <summary>Button 11 on joystick 1.</summary>
        Joystick1Button11 = 361,
        /// <summary>Button 12 on joystick 1.</summary>
        Joystick1Button12 = 362,
        /// <summary>Button 13 on joystick 1.</summary>
        Joystick1Button13 = 363,
        /// <summary>Button 14 on joystick 1.</summary>
        Joystick1Button14 = 364,
        /// <summary>Button 15 on joystick 1.</summary>
        Joystick1Button15 = 365,
        /// <summary>Button 16 on joystick 1.</summary>
        Joystick1Button16 = 366,
        /// <summary>Button 17 on joystick 1.</summary>
        Joystick1Button17 = 367,
        /// <summary>Button 18 on joystick 1.</summary>
        Joystick1Button18 = 368,
        /// <summary>Button 19 on joystick 1.</summary>
        Joystick1Button19 = 369,
        /// <summary>Button 0 on joystick 2.</summary>
        Joystick2Button0 = 370,
        /// <summary>Button 1 on joystick 2.</summary>
        Joystick2Button1 = 371,
        /// <summary>Button 2 on joystick 2.</summary>
        Joystick2Button2 = 372,
        /// <summary>Button 3 on joystick 2.</summary>
        Joystick2Button3 = 373,
        /// <summary>Button 4 on joystick 2.</summary>
        Joystick2Button4 = 374,
        /// <summary>Button 5 on joystick 2.</summary>
        Joystick2Button5 = 375,
        /// <summary>Button 6 on joystick 2.</summary>
        Joystick2Button6 = 376,
        /// <summary>Button 7 on joystick 2.</summary>
        Joystick2Button7 = 377,
        /// <summary>Button 8 on joystick 2.</summary>
        Joystick2Button8 = 378,
        /// <summary>Button 9 on joystick 2.</summary>
        Joystick2Button9 = 379,
        /// <summary>Button 10 on joystick 2.</summary>
        Joystick2Button10 = 380,
        /// <summary>Button 11 on joystick 2.</summary>
        Joystick2Button11 = 381,
        /// <summary>Button 12 on joystick 2.</summary>
        Joystick2Button12 = 382,
        /// <summary>Button 13 on joystick 2.</summary>
        Joystick2Button13 = 383,
        /// <summary>Button 14 on joystick 2.</summary>
        Joystick2Button14 = 384,
        /// <summary>Button 15 on joystick 2.</summary>
        Joystick2Button15 = 385,
        /// <summary>Button 16 on joystick 2.</summary>
        Joystick2Button16 = 386,
        /// <summary>Button 17 on joystick 2.</summary>
        Joystick2Button17 = 387,
        /// <summary>Button 18 on joystick 2.</summary>
        Joystick2Button18 = 388,
        /// <summary>Button 19 on joystick 2.</summary>
        Joystick2Button19 = 389,
        /// <summary>Button 0 on joystick 3.</summary>
        Joystick3Button0 = 390,
        /// <summary>Button 1 on joystick 3.</summary>
        Joystick3Button1 = 391,
        /// <summary>Button 2 on joystick 3.</summary>
        Joystick3Button2 = 392,
        /// <summary>Button 3 on joystick 3.</summary>
        Joystick3Button3 = 393,
        /// <summary>Button 4 on joystick 3.</summary>
        Joystick3Button4 = 394,
        /// <summary>Button 5 on joystick 3.</summary>
        Joystick3Button5 = 395,
        /// <summary>Button 6 on joystick 3.</summary>
        Joystick3Button6 = 396,
        /// <summary>Button 7 on joystick 3.</summary>
        Joystick3Button7 = 397,
        /// <summary>Button 8 on joystick 3.</summary>
        Joystick3Button8 = 398,
        /// <summary>Button 9 on joystick 3.</summary>
        Joystick3Button9 = 399,
        /// <summary>Button 10 on joystick 3.</summary>
        Joystick3Button10 = 400,
        /// <summary>Button 11 on joystick 3.</summary>
        Joystick3Button11 = 401,
        /// <summary>Button 12 on joystick 3.</summary>
        Joystick3Button12 = 402,
        /// <summary>Button 13 on joystick 3.</summary>
        Joystick3Button13 = 403,
        /// <summary>Button 14 on joystick 3.</summary>
        Joystick3Button14 = 404,
        /// <summary>Button 15 on joystick 3.</summary>
        Joystick3Button15 = 405,
        /// <summary>Button 16 on joystick 3.</summary>
        Joystick3Button16 = 406,
        /// <summary>Button 17 on joystick 3.</summary>
        Joystick3Button17 = 407,
        /// <summary>Button 18 on joystick 3.</summary>
        Joystick3Button18 = 408,
        /// <summary>Button 19 on joystick 3.</summary>
        Joystick3Button19 = 409,
        /// <summary>Button 0 on joystick 4.</summary>
        Joystick4Button0 = 410,
        /// <summary>Button 1 on joystick 4.</summary>
        Joystick4Button1 = 411,
        /// <summary>Button 2 on joystick 4.</summary>
        Joystick4Button2 = 412,
        /// <summary>Button 3 on joystick 4.</summary>
        Joystick4Button3 = 413,
        /// <summary>Button 4 on joystick 4.</summary>
        Joystick4Button4 = 414,
        /// <summary>Button 5 on joystick 4.</summary>
        Joystick4Button5 = 415,
        /// <summary>Button 6 on joystick 4.</summary>
        Joystick4Button6 = 416,
        /// <summary>Button 7 on joystick 4.</summary>
        Joystick4Button7 = 417,
        /// <summary>Button 8 on joystick 4.</summary>
        Joystick4Button8 = 418,
        /// <summary>Button 9 on joystick 4.</summary>
        Joystick4Button9 = 419,
        /// <summary>Button 10 on joystick 4.</summary>
        Joystick4Button10 = 420,
        /// <summary>Button 11 on joystick 4.</summary>
        Joystick4Button11 = 421,
        /// <summary>Button 12 on joystick 4.</summary>
        Joystick4Button12 = 422,
        /// <summary>Button 13 on joystick 4.</summary>
        Joystick4Button13 = 423,
        /// <summary>Button 14 on joystick 4.</summary>
        Joystick4Button14 = 424,
        /// <summary>Button 15 on joystick 4.</summary>
        Joystick4Button15 = 425,
        /// <summary>Button 16 on joystick 4.</summary>
        Joystick4Button16 = 426,
        /// <summary>Button 17 on joystick 4.</summary>
        Joystick4Button17 = 427,
        /// <summary>Button 18 on joystick 4.</summary>
        Joystick4Button18 = 428,
        /// <summary>Button 19 on joystick 4.</summary>
        Joystick4Button19 = 429
    }
}
