/*
 * Plain data holder for one parsed question. The constructor creates the three lists so parsing
 * code can append to subject, keywords and answers directly, and correctOption is an index into
 * answers.
 */
using UnityEngine;
using System.Collections;
using Sony;

public class Question
{
    public Question(){
        subject = new ArrayList ();
        keywords = new ArrayList ();
        answers = new ArrayList ();
    }
    public int category_id { get; set;}
    public int correctOption { get; set;}
    public ArrayList subject { get; set;}
    public string round { get; set;}
    public int question_id { get; set;}
    public int order { get; set;}
    public string clue { get; set;}
    public ArrayList keywords { get; set;}
    public string name { get; set;}
    public string lead_in {get; set;}
    public ArrayList answers { get; set;}
    public int grade {get;set;}
}
