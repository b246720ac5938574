/*
 * Text bundle manager registered as the TextManager singleton that the windows use to look up
 * text.
 */
using UnityEngine;

public class TextManager : TextBundleManager {
    void Awake () {
        SingletonUtil.RegisterSingleton<TextManager>(this);
    }
}
