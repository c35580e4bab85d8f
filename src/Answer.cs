/*
 * Holds one answer's text, its AnswerType and an integer id, marked for FullSerializer
 * serialization.
 */
using UnityEngine;
using FullSerializer;

[fsObject]
public struct Answer {
    public string text;
    public AnswerType type;
    public int id;

    public Answer(string text, AnswerType type, int id) {
        this.text = text;
        this.type = type;
        this.id = id;
    }
}
