/*
 * Keeps the editor's list of validation messages, a counter and an indicator for unseen messages.
 * init replaces the list from a new set of errors while keeping persistent messages. While the
 * component is enabled, editor exceptions raised through EditorEvents are added as persistent
 * messages. updateState runs after each change so the counter and indicator match the list.
 */
using JALNERO.Core.Events.Args;
using JALNERO.Editors.Events;
using JALNERO.Sys;
using JALNERO.UI;
using JALNERO.UI.WindowTools.Window;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace JALNERO.Editors.UI.Common.Validation
{
    public class ValidationMessageListController:MonoBehaviour
    {
        public List<ValidationMessageController> validationMessages;
        public ValidationMessageController validationMessageControllerTemplate;
        public GameObject messagesList;
        public Text countText;
        public Image newMessages;

        public void OnEnable()
        {
            // The template and the message list start hidden; toggle shows the list.
            validationMessageControllerTemplate.gameObject.SetActive(false);
            messagesList.SetActive(false);
            updateState();
            Service<EditorEvents>.GetInstance().EditorException += handleException;
        }

        public void OnDisable()
        {
            Service<EditorEvents>.GetInstance().EditorException -= handleException;
        }

        void handleException(object sender, EditorEventArgsException e)
        {
            // Exception messages are persistent, so a later init keeps them. The text is the
            // event's message, a colon, then the exception's message.
            addMessage(new ValidationError(ValidationError.ErrorCodes.Exception, null, e.message+": "+e.e.Message,true));
            updateState();
        }

        public void addMessage(ValidationError error)
        {
            ValidationMessageController lt = UIController.createFromTemplate(validationMessageControllerTemplate.gameObject,true,true).GetComponentInChildren<ValidationMessageController>();
            lt.init(error);
            this.validationMessages.Add(lt);
        }

        public void init(List<ValidationError> validationErrors)
        {
            // With no list yet one is created; otherwise only non-persistent messages are
            // destroyed and removed, so exceptions and other persistent errors survive a fresh
            // validation. Example: two persistent and three other messages, followed by init with
            // four errors, leaves six.
            if (this.validationMessages == null)
            {
                this.validationMessages = new List<ValidationMessageController>();
            }
            else
            {
                List<ValidationMessageController> toRemove = new List<ValidationMessageController>();
                for(int i = 0; i < validationMessages.Count; i++)
                {
                    if (!validationMessages[i].persist)
                    {
                        UnityEngine.Object.Destroy(validationMessages[i].gameObject);
                        toRemove.Add(validationMessages[i]);
                    }
                }
                // Removal happens after the loop so the indices used above do not shift while
                // iterating.
                validationMessages.RemoveAll(x => toRemove.Contains(x));
            }
            for(int i = 0; i < validationErrors.Count; i++)
            {
                addMessage(validationErrors[i]);
            }
            this.updateState();
        }

        void updateState()
        {
            this.countText.text=this.validationMessages.Count.ToString();
            this.newMessages.gameObject.SetActive(this.validationMessages.Count > 0);
        }

        public void toggle()
        {
            this.messagesList.SetActive(!this.messagesList.activeSelf);
            // Opening or closing the list counts as seeing the messages, so the indicator is
            // hidden either way.
            this.newMessages.gameObject.SetActive(false);
        }
    }
}
