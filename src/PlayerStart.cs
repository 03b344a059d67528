/*
 * An empty state behaviour; attaching it to a state adds no logic.
 */
using UnityEngine;

public class PlayerStart : StateMachineBehaviour
{
}
