/*
 * Shows the credits one entry at a time with immediate-mode GUI. Each entry fades in and out over
 * timePerPerson seconds, and then OnGUI advances the index. Update ends the scene through the
 * FadeScene component on this object once the index passes the list or Space or Escape is pressed.
 * From then on it also lowers this object's audio volume every frame.
 */
using System;
using UnityEngine;


public class CreditsManager : MonoBehaviour
{
    private void Start()
    {
        this.personStartTime = Time.time;
        this.sceneStartTime = Time.time;
    }

    private void Update()
    {
        if (this.personIdx >= this.people.Length || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape))
        {
            base.GetComponent<FadeScene>().FadeOut(this.nextScene);
            this.fadeMusic = true;
        }
        if (this.fadeMusic)
        {
            // The drop is per frame, so from a volume of 1 it takes about 455 frames to reach 0,
            // roughly 7.6 seconds at 60 fps.
            base.audio.volume -= 0.0022f;
        }
    }

    private void OnGUI()
    {
        GUI.skin = this.guiSkin;
        // This guard stops the array read once the index has run past the last entry while the
        // fade is under way.
        if (this.personIdx < 0 || this.personIdx >= this.people.Length)
        {
            return;
        }
        // progress runs from 0 to 1 over timePerPerson; with the default of 2 seconds, one second
        // in gives 0.5, which is full opacity.
        float progress = (Time.time - this.personStartTime) / this.timePerPerson;
        // Equals progress × π, so the sine fades 0 to 1 at the midpoint and back to 0. At 0.25 it
        // is about 0.71.
        float phase = (progress - 0.5f) * Mathf.PI + 1.5707964f;
        float alpha = Mathf.Sin(phase);
        // Both labels are 500 wide and centred on the area that AspectUtility reports, with the
        // name 50 units below the role.
        Rect roleRect = new Rect(AspectUtility.xOffset + AspectUtility.screenWidth / 2f - 250f, AspectUtility.yOffset + 50, 500f, 50f);
        Rect nameRect = roleRect;
        nameRect.y += 50f;
        // Turns ø, æ and å into two-letter spellings before upper-casing the name.
        string personName = this.people[this.personIdx].name.Replace("ø", "oe").Replace("æ", "ae").Replace("å", "aa").ToUpper();
        // The role label fades only across a change of role. In the second half it fades if the
        // next role differs, and in the first half if the previous one differs. Otherwise it stays
        // opaque, so a run such as the CG Artist lines keeps one steady heading while only the
        // names fade.
        if ((progress > 0.5f && this.personIdx + 1 < this.people.Length && this.people[this.personIdx].role != this.people[this.personIdx + 1].role) || (progress <= 0.5f && this.personIdx - 1 >= 0 && this.people[this.personIdx].role != this.people[this.personIdx - 1].role))
        {
            GUI.color = new Color(1f, 1f, 1f, alpha);
        }
        else
        {
            GUI.color = Color.white;
        }
        GUI.Label(roleRect, this.people[this.personIdx].role.ToUpper(), "CreditsRole");
        GUI.color = new Color(1f, 1f, 1f, alpha);
        GUI.Label(nameRect, personName, "CreditsName");
        // After a full cycle the timer restarts and the next entry begins; the blank first and
        // last entries give an empty lead-in and tail of one cycle each.
        if (progress > 1f)
        {
            this.personStartTime = Time.time;
            this.personIdx++;
        }
    }

    public GUISkin guiSkin;

    public string nextScene = "MainMenu";

    /// <summary>
    /// Each entry is given role first, then name; an empty role with text in the name slot shows
    /// that text as a section heading.
    /// </summary>
    private CreditsManager.Person[] people = new CreditsManager.Person[]
    {
        new CreditsManager.Person(string.Empty, string.Empty),
        new CreditsManager.Person("Game Director", "Arlen Vosk"),
        new CreditsManager.Person("Game Designer", "Brielle Tanaway"),
        new CreditsManager.Person("Lead Programmer", "Corwin D. Halbrook"),
        new CreditsManager.Person("Programmer", "Dessa Frayne"),
        new CreditsManager.Person("Programmer and Voice Actor", "Emmet Roscoe"),
        new CreditsManager.Person("Programmer and Ass. Puzzle Designer", "Falk Wendler"),
        new CreditsManager.Person("Programmer", "Garrick Olsby"),
        new CreditsManager.Person("Programmer and CG Artist", "Hedda Lorne"),
        new CreditsManager.Person("Art Director", "Ingram Sable"),
        new CreditsManager.Person("Animator", "Jorunn Tevik"),
        new CreditsManager.Person("CG Artist", "Kestrel Amory"),
        new CreditsManager.Person("CG Artist", "Leander Quist"),
        new CreditsManager.Person("CG Artist", "Maren Ostby"),
        new CreditsManager.Person("Audio Designer", "Nils Corvane"),
        new CreditsManager.Person("Project Manager", "Oskar Pellweather"),
        new CreditsManager.Person(string.Empty, "External partners"),
        new CreditsManager.Person("Business Developer", "Priya Samford"),
        new CreditsManager.Person("Business Developer", "Quentin Marlowe"),
        new CreditsManager.Person("Voice Actor", "Rosalind Feyer"),
        new CreditsManager.Person(string.Empty, "Special thanks to"),
        new CreditsManager.Person("Thank you!", "Everyone who helped testing"),
        new CreditsManager.Person("Proofreading", "Soren Tallis"),
        new CreditsManager.Person(string.Empty, string.Empty)
    };

    private float timePerPerson = 2f;

    private int personIdx;

    private float personStartTime;

    private float sceneStartTime;

    private bool fadeMusic;

    private class Person
    {
        public Person(string role_, string name_)
        {
            this.name = name_;
            this.role = role_;
        }

        public string name;

        public string role;
    }
}
