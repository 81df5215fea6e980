/*
 * An empty component, so attaching it adds nothing but its type.
 */
using UnityEngine;

public class MessageControl : MonoBehaviour
{
}
