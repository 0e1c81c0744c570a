using System.Text.RegularExpressions;
using UnityEngine;

public class InputValidator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// True when the input holds only letters, digits, underscore or hyphen. An empty string also
    /// passes, and null makes Regex.Match throw.
    /// </summary>
    public bool ValidateInput(string input)
    {
        Match myMatch = Regex.Match(input, "^[a-zA-Z0-9_-]*$");
        if (!myMatch.Success)
        {
        
            return false;
        }
        return true;
    }

    public string ValidateCharacters(string input)
    {
            
        // Removes any character outside that set, so "a b!" becomes "ab".
        return new Regex("[^a-zA-Z0-9-_]").Replace(input, string.Empty);
        
           
    }

     /// <summary>
     /// Passwords may also contain ! . ( ) but must start with a letter or digit.
     /// </summary>
     public bool ValidatePasswordInput(string input)
    {
        // Check first char requirement
        if (input.Length == 0) return false;
        string firstChar = input[0].ToString();
        Match passwordMatch = Regex.Match(input, "^[a-zA-Z0-9-_!.()]*$");
        Match validationMatch = Regex.Match (firstChar, "^[a-zA-Z0-9]*$");
        if (!passwordMatch.Success || !validationMatch.Success)
        {
        
            return false;
        }
        return true;
    }
    public string ValidatePasswordCharacters(string input)
    {
        Regex validatePasswordRegex = new Regex("[^a-zA-Z0-9-_!.()]");
        Regex validationRegex = new Regex("[^a-zA-Z0-9]*$");

        // First, remove characters that aren't in password set
        string validatedPassword = validatePasswordRegex.Replace(input, string.Empty);

        // Now check if length == 1 then its the first character in the line, so remove
        // characters that aren't allowed at beginning of password
        if (input.Length == 1)
        {
            validatedPassword = validationRegex.Replace(input, string.Empty);
        }
        return validatedPassword;
           
    }
}
