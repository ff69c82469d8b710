/*
 * Defines shared enums for area triggers, trigger conditions, table columns, variable operations,
 * storage locations and easing curves, each member with an explicit value.
 */
using UnityEngine;

#region area trigger enums
public enum AREA_TRIGGER_TYPE
{
    ENTER=0,
    EXIT=1,
    /// <summary>
    /// STAY is 3 and CLICK is 2, so declaration order does not follow numeric order.
    /// </summary>
    STAY=3, 
    CLICK=2
}

public enum AREA_TRIGGER_CONDITION
{
    NONE = 0,
    IF = 1,
    IF_NOT = 2,
    GREATER_THEN = 3,
    LESS_THEN = 4,
    EQUAL = 5
}
#endregion

public enum Columns
{
    TIME = 0,
    NAME = 1,
    LINES = 2,
    TAG = 3
}

public enum VariableOperation
{
	SET = 0,
	CLEAR = 1,
	ASSIGN = 2,
    MODIFY = 3
}

#region settings menu
public enum StorageLocation
{
    AUTO_DETECT = 0,
    NONE = 1, 
    FILE = 2, 
    DATABASE = 3, 
    LEGO = 4
}
#endregion

#region base enums

public enum CurveID
{
    NONE = 0,
    EASE_IN = 1,
    EASE_OUT = 2,
    EASE_IN_OUT = 3,
    OSCILLATE_OUT = 4,
    BOUNCE_HARD = 5
}
#endregion
