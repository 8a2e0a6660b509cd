/*
 * Picks one of ten level-group sprites for the guild mark, skipping levels outside 0 to 100.
 */
using UnityEngine;

public class GuildMark : MonoBehaviour {
    public UISprite mark;
    private const string defaultName = "user_basic_picture";

    public void SetMark(int level) {
        if (level < 0 || level > 100)
            return;
        // Level 37 gives group 4; level 100 gives 11, clamped to 10.
        int levelGroup = level / 10 + 1;
        if (levelGroup >= 11)
            levelGroup = 10;
        mark.spriteName = "guildMark_" + levelGroup;
    }

}
