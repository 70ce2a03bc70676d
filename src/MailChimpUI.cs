/*
 * Draws a sign-up form for first name, last name and email, and submits it through MailChimpCore.
 * On each OnGUI pass, Field copies the text box contents into the options Hashtable. Validate and
 * the submit handler read those values back by key. The Alert coroutine swaps the form for a
 * message for three seconds, then shows the form again and runs an optional callback. The public
 * isDrawn and isShowingAlert flags decide which panel OnGUI draws.
 */
using UnityEngine;
using System.Collections;

public class MailChimpUI : MonoBehaviour {

    public string apiKey;
    public string listId;
    public string dataCenter;
    public string groupingsName;
    public string groupValue;

    public bool isDrawn;

    public bool isShowingAlert;

    public string loadLevelOnSuccess = string.Empty;

    public string formTitle = "Register to Receive Updates";

    private Hashtable options = new Hashtable();

    private string alertMessage = string.Empty;

    /// <summary>
    /// OnGUI runs several times per frame, so the form is rebuilt and its fields re-read on every
    /// pass. Both panels are drawn in the same pass if both flags are set.
    /// </summary>
    void OnGUI()
    {
        // Failsafe, in case Unity eats its own tail
        if(options == null)
        {
            options = new Hashtable();
        }

        if (isDrawn)
        {
            
            // The form starts a quarter in from the left and top, and is half the screen wide and
            // a quarter tall; on 800x600 that is x 200, y 150, 400 by 150.
            GUILayout.BeginArea(new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.25f));

            GUILayout.BeginVertical("box");

            // Show Title
            GUILayout.Box(formTitle);

            // Name Fields
            Field("First Name", "FNAME");
            GUILayout.FlexibleSpace();
            Field("Last Name", "LNAME");
            GUILayout.FlexibleSpace();

            // Email Field
            Field("Email", "email_address");
            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();

            GUILayout.FlexibleSpace();

            // Cancel
            if (GUILayout.Button("Cancel"))
            {
                // Cancel loads loadLevelOnSuccess when one is set; otherwise it only hides the
                // form.
                if (loadLevelOnSuccess != string.Empty)
                {
                    Application.LoadLevel(loadLevelOnSuccess);
                    
                }
                else
                {
                    isDrawn = false;
                }
            }

            GUILayout.FlexibleSpace();

            // Submit
            if (GUILayout.Button("Sign Up!"))
            {

                if (Validate())
                {
                    // Shows a waiting message and hides the form at once, so the buttons are not
                    // drawn during the first three seconds of the request.
                    StartCoroutine(Alert("Sit Tight", null));
                     
                    // The inspector settings are copied onto the object returned by Instance() on
                    // every submit, before Subscribe is called.
                    MailChimpCore mc = MailChimpCore.Instance();

                    // keep a local copy of the API key
                    mc.apiKey = apiKey;
                    mc.listId = listId;
                    mc.dataCenter = dataCenter;

                    // Set the groups
                    mc.groupValue = groupValue;
                    mc.groupingsName = groupingsName;

                    // Attempt to subscribe
                    mc.Subscribe(options["FNAME"].ToString(), options["LNAME"].ToString(), options["email_address"].ToString(), delegate(System.Xml.XmlDocument doc)
                    {
                        // Callback

                        if (mc.isErrored)
                        {
                            // Error'd out
                            System.Xml.XmlNodeList codes = doc.GetElementsByTagName("code");

                            // Stays 0 when the response has no code element, which sends it to the
                            // generic error message.
                            int errorCode = 0;

                            if (codes.Count > 0)
                            {
                                errorCode = int.Parse(codes[0].InnerText);
                            }

                            switch (errorCode)
                            {
                                case 214:
                                    // Already Subscribed
                                    StartCoroutine(Alert("According to our records, you're already registered. Also, You Rock!", null));
                                    break;
                                default:
                                    // A Real Error
                                    StartCoroutine(Alert("There was a problem with your submission, try again later.", null));
                                    break;
                            }

                        }
                        else
                        {


                            // On success the form is hidden at once. The alert shows it again
                            // after three seconds, and its callback then loads the level or hides
                            // the form again.
                            isDrawn = false;

                            StartCoroutine(Alert("You are awesome (and good looking.) We'll be in touch.", delegate() {

                                if (loadLevelOnSuccess != string.Empty)
                                {
                                    Application.LoadLevel(loadLevelOnSuccess);

                                }
                                else
                                {
                                    isDrawn = false;
                                }
                            
                            }));

                            
                        }

                    });

                    
                }
                else
                {
                    StartCoroutine(Alert("There seems to be a problem with some of the values you entered, did you fill out the whole form?", null));
                }
            }

            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            GUILayout.EndArea();
        }

        if (isShowingAlert)
        {
            // Alert
            GUILayout.BeginArea(new Rect(Screen.width * 0.30f, Screen.height * 0.20f, Screen.width * 0.40f, Screen.height * 0.20f));

            GUILayout.BeginVertical("box");

            GUILayout.FlexibleSpace();

            GUILayout.BeginHorizontal();

            GUILayout.FlexibleSpace();

            GUILayout.Label(alertMessage);

            GUILayout.FlexibleSpace();

            GUILayout.EndHorizontal();

            GUILayout.FlexibleSpace();

            GUILayout.EndVertical();

            GUILayout.EndArea();
        }
    }

    private bool Validate()
    {
        // Validate the input

        bool valid = false;

        if (options.Contains("email_address") &&
            options.Contains("FNAME") &&
            options.Contains("LNAME"))
        {
            if (options["email_address"].ToString().IndexOf("@") > 0 &&
                options["FNAME"].ToString() != string.Empty &&
                options["LNAME"].ToString() != string.Empty)
            {
                valid = true;
            }
        }

        return valid;
    }

    private void Field(string label, string key)
    {
        // Do Field Adding Work
        GUILayout.BeginHorizontal();

        GUILayout.Label(label, GUILayout.Width(Screen.width * 0.2f));

        // Seeding an empty string lets the ToString call below succeed on the first pass that
        // draws this field.
        if(!options.Contains(key))
        {
            options[key] = string.Empty;
        }
        
        // The text box reads its value from options and writes edits back, so options is the only
        // place the typed text is kept.
        options[key] = GUILayout.TextField(options[key].ToString());

        GUILayout.EndHorizontal();


    }

    /// <summary>
    /// Each alert shows for three seconds, then sets isDrawn to true whether or not the form was
    /// visible before, and only then runs cb.
    /// </summary>
    private IEnumerator Alert(string message, Callback cb)
    {
        alertMessage = message;

        isShowingAlert = true;
        isDrawn = false;

        yield return new WaitForSeconds(3);

        isShowingAlert = false;
        isDrawn = true;
        alertMessage = string.Empty;

        if (cb != null)
            cb();

    }

    public delegate void Callback();
}
