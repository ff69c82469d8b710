using UnityEngine;

public class ShowRoomGlatorian : Glatorian {
    /// <summary>Spawns the puppet and, outside two player fights, makes it open
    /// the character sheet when clicked</summary>
    public override void SpawnPuppet() {
        base.SpawnPuppet();                        
        // Add functionality for up close views in character sheet
        if (InfoController.get.gameMode != InfoController.GameMode.TWO_PLAYER_FIGHT) {
            this.puppet.gameObject.AddComponent(typeof(HighlightOnMouseOver));
            TooltipOnMouseOver  tooltip = (TooltipOnMouseOver)this.puppet.gameObject.AddComponent(typeof(TooltipOnMouseOver));
            tooltip.tooltipString = "ShowCharacterSheet";
            SendSignalOnClick  signal = this.puppet.gameObject.AddComponent(typeof(SendSignalOnClick)) as SendSignalOnClick;
            signal.signal = "AvatarClicked";
        } // if
        
        // Start animation
        PlayAnimation("CombatIdle");
    } // Spawn puppet
} // ShowRoomGlatorian
