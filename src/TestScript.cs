/*
 * On start, builds a block of JavaScript and runs it in the page hosting the player through
 * Application.ExternalEval. The script rearranges the page's content elements and hides the
 * element with id unityPlayer, taking a different branch depending on the browser user agent.
 * EncodeJsString is a helper that escapes single quotes so text can sit inside a single-quoted
 * JavaScript literal.
 */
using UnityEngine;
using System.Security;
using System.Text;
using System;

public class TestScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
		string contentMod = "var childElement = childElement.src=\"www.haberturk.com\";" +
			               "document.getElementsByClassName('content')[0].appendChild(childElement);" +
			               "document.getElementById('unityPlayer').style.display = 'none';" +
			"if(navigator.userAgent.indexOf(\"Firefox\") >= 0){;" +
			"var headerElement = document.createElement('div');" +
			"headerElement.appendChild(childElement);" +
			"contentElement.appendChild(childElement);" +
			"var body = document.getElementsByTagName('body')[0];"+
			"var insertionPoint = body.lastChild;"+
			"body.insertBefore(headerElement, insertionPoint);}" +
			"else{;" +
			"document.getElementsByClassName('content')[0].appendChild(document.createElement(childElement));" +
			"var headerElement = document.createElement('div');" +
			"headerElement.innerHTML = " +
			"\"<script> alert('tester'); </script>\"; " +
			"headerElement.appendChild(childElement);"+
			"var body = document.getElementsByTagName('body')[0];"+
			"var insertionPoint = body.children[0]; "+
			"body.insertBefore(headerElement, insertionPoint);};";
		Application.ExternalEval(contentMod);
	}
	
	 public string EncodeJsString(String s)
    {
        StringBuilder sb = new StringBuilder();
        // Only the single quote is escaped, and every other character, including backslashes and
        // double quotes, is copied unchanged; for example it's becomes it\'s.
        foreach (char c in s)
        {
            switch (c)
            {
               
                case '\'':
                    sb.Append("\\'");
                    break;
                default:
                    sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
