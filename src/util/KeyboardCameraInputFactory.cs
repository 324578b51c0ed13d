    /*
     * Returns the camera keyboard-input implementation for a QWERTY or AZERTY layout; any other
     * layout value yields null.
     */
    using iron.input;

    namespace iron.util
    {
        public static class KeyboardCameraInputFactory
        {
            public static IKeyboardCameraInput Create(KeyboardLayout keyboardLayout)
            {
                switch(keyboardLayout)
                {
                    case KeyboardLayout.QWERTY:
                    return new QwertyKeyboardLayoutInput();

                    case KeyboardLayout.AZERTY:
                    return new AzertyKeyboardLayoutInput();
                }

                return null;
            }
        }
    }
