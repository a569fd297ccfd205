/*
 * Holds one character command as a command kind, a send time and a Vector3 array, all set once by
 * the constructor and exposed through read-only properties.
 */
using UnityEngine;

public class CharacterCommand
{
    public enum CommandType{
        /// <summary>
        /// STEP is pinned to 0, so the later kinds take 1 to 6 in declaration order.
        /// </summary>
        STEP = 0,
        NORMAL_ATTACK,
        FIRST_SKILL,
        SECOND_SKILL,
        THIRD_SKILL,
        FOURTH_SKILL,
        SUPER_SKILL
    }
    private CommandType _command;
    private float       _sendTime;
    private Vector3[]  _dataVector;

    public CharacterCommand(CommandType inputCommand,float inputTime,Vector3[] inputData)
    {
        _command    = inputCommand;
        _sendTime   = inputTime;
        _dataVector = inputData;
    }
    public CommandType command{
        get{
            return _command;
        }
    }
    public float sendTime{
        get{
            return _sendTime;
        }
    }
    public Vector3[] dataVector{
        get{
            return _dataVector;
        }
    }
}
