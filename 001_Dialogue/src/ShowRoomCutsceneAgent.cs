/*
 * Declares empty classes, one per showroom screen; none has any fields, methods or behaviour of
 * its own.
 */
using UnityEngine;

public class ShowRoom_ArenaMagna{}
public class ShowRoom_Awards{}
public class ShowRoom_CharacterSheet{}
public class ShowRoom_GameSelection{}
public class ShowRoom_Options{}
public class ShowRoom_Tutorial{}
public class ShowRoom_FightOpponent{}
public class ShowRoom_TowerOpponent{}
public class ShowRoom_TwoPlayerFight{}
public class ShowRoom_UnlockGlatorian{}
