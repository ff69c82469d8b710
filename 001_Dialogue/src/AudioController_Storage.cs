/*
 * Declares a class with no fields or methods, so it carries no state.
 */
using UnityEngine;

public class AudioController_Storage {

}
