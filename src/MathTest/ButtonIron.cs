/*
 * Drives the submit button that grades the learner's answer for the current step. OnSelect and
 * ResetStatus switch its sprite, collider and isSelect flag together. Touch acts only when the
 * active sprite is shown: it locks and fades the speaker, then invokes one of five private
 * handlers by name according to the question's type. Each handler records the result with
 * SetExamData and plays effect clip 0 or 1. It then slides to the next step: always in normal
 * mode, but only after a correct answer in test mode. The chosen object is identified by the
 * number after "object_" in temp_object's name.
 */
using System;
using MathTest.Model;
using UnityEngine;


namespace MathTest
{
    public class ButtonIron : MonoBehaviour
    {
        public SpriteRenderer button;
        /// <summary>
        /// irons[0] is the inactive look and irons[1] the active one; Touch compares the shown
        /// sprite's name with irons[1] to decide whether the button is live.
        /// </summary>
        public Sprite[] irons = new Sprite[2];
        /// <summary>
        /// Reads the type of the chosen sprite in the current step's question, falling back to
        /// sprite 0 when nothing is chosen. The index comes from the name: "object_3" gives 3 - 1 =
        /// 2. A name without a number makes int.Parse throw FormatException.
        /// </summary>
        public int type
        {
            get
            {
                return StaticConfig.ProxyFace.getQuestion(MathGameManager.ProxyFace.step)
                    .getSprite(MathGameManager.ProxyFace.temp_object == null ? 0 : int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", "")) - 1).type;
            }
        }
        /// <summary>
        /// Same lookup as type but without the null fallback, so it requires temp_object to be set;
        /// a null temp_object throws NullReferenceException. Within this class it is read by
        /// CommonPart and UpAndDownPart.
        /// </summary>
        public bool right
        {
            get
            {
                return StaticConfig.ProxyFace.getQuestion(MathGameManager.ProxyFace.step)
                    .getSprite(int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", "")) - 1).right;
            }
        }
        /// <summary>
        /// True from OnSelect until ResetStatus; EnableButton consults it so unlocking inputs
        /// cannot make an unselected button clickable.
        /// </summary>
        public bool isSelect { get; private set; }
        public void OnSelect()
        {
            // The collider is enabled here and disabled in ResetStatus, keeping clickability
            // paired with the active sprite.
            button.gameObject.GetComponent<BoxCollider>().enabled = true;
            button.sprite = irons[1];
            isSelect = true;
        }
        public void ResetStatus()
        {
            button.gameObject.GetComponent<BoxCollider>().enabled = false;
            button.sprite = irons[0];
            isSelect = false;
        }
        public void Touch()
        {
            // The check compares names rather than references, so any sprite named like irons[1]
            // counts as active; otherwise the tap does nothing.
            if (button.sprite.name == irons[1].name)
            {
                // The speaker is locked and faded out before grading, so narration cannot be
                // replayed during feedback; the slide callbacks later unlock it with autoplay.
                AudioList.ProxyFace.EnableAudioTouch(false);
                AudioList.ProxyFace.FadeAudio(0);
                // Types below 4 share CommonPart; 4 is multi-select, 5 up-and-down, 6 line drawing
                // and 7 dragging. Any other type runs no handler but still resets the button.
                // Handlers are looked up by string name, so renaming one requires updating the
                // string here.
                if (type < 4)
                {
                    DelegateExtension.reference.InvokePrivateMethod(this, "CommonPart", null);
                }
                else if (type == 4)
                {
                    DelegateExtension.reference.InvokePrivateMethod(this, "MultiSelectPart", null);
                }
                else if (type == 5)
                {
                    DelegateExtension.reference.InvokePrivateMethod(this, "UpAndDownPart", null);
                }
                else if (type == 6)
                {
                    DelegateExtension.reference.InvokePrivateMethod(this, "DrawLinePart", null);
                }
                else if (type == 7)
                {
                    DelegateExtension.reference.InvokePrivateMethod(this, "DragPart", null);
                }
                // In normal mode the game is ended here on the last step (step == max_step - 1,
                // e.g. step 9 when max_step is 10). In test mode the handlers call GameSet
                // themselves, and only after a correct answer.
                if (!MathGameManager.ProxyFace.test_mode)
                {
                    if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                    {
                        MathGameManager.ProxyFace.GameSet();
                    }
                }
                // The button returns to its inactive sprite with its collider off, whatever the
                // outcome.
                ResetStatus();
            }
        }
        /// <summary>
        /// Handles single-answer questions (types below 4). In normal mode it resets texture and
        /// selection state, disables the layout buttons and starts the slide before grading, so the
        /// step advances whether the answer is right or wrong. In test mode it slides only after a
        /// correct answer, and a wrong one leaves the learner on the same step.
        /// </summary>
        void CommonPart()
        {
            if (!MathGameManager.ProxyFace.test_mode)
            {
                FindObjectOfType<TextureManager>().ResetStatus();
                FindObjectOfType<SelectionIron>().ResetStaus();
                FindObjectOfType<TypeLayoutSelection>().DisableButton();
                // MoveLeft takes two callbacks. The first tears down the layout, text and speaker
                // and shows the over page when on the last step, then calls NextStep. The second
                // unlocks and autoplays the speaker while steps remain.
                SliderController.ProxyFace.MoveLeft(() =>
                {
                    if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                    {
                        FindObjectOfType<TypeLayoutSelection>().Dispose();
                        FindObjectOfType<TextManager>().Dispose();
                        AudioList.ProxyFace.DisposeAudioAnimation();
                        OverPageManager.ProxyFace.ShowOverPage();
                    }
                    MathGameManager.ProxyFace.NextStep();
                }, () =>
                {
                    // Checking isOver as well as step keeps the speaker from autoplaying once the
                    // game has ended.
                    if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                    {
                        AudioList.ProxyFace.EnableAudioTouch(true, true);
                    }
                });
            }
            // Grading reads step and temp_object, so it relies on MoveLeft not having advanced the
            // step synchronously before this line.
            if (right)
            {
                MathGameManager.ProxyFace.SetExamData(true);
                // The 3-square summary is keyed by step + 1 (step 0 updates content 1) and marks
                // slot id - 1, the zero-based index of the chosen object.
                if (OverPageManager.ProxyFace.Has_3squareContent())
                {
                    int id = int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", ""));
                    OverPageManager.ProxyFace.Get_3squareContent(MathGameManager.ProxyFace.step + 1).UpdateMark(id - 1, true);
                }
                // Throughout this class, effect index 0 goes with a correct result and index 1
                // with a wrong one.
                MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(0));
                if (MathGameManager.ProxyFace.test_mode)
                {
                    FindObjectOfType<TextureManager>().ResetStatus();
                    FindObjectOfType<SelectionIron>().ResetStaus();
                    FindObjectOfType<TypeLayoutSelection>().DisableButton();
                    // In test mode GameSet runs before the slide on the last step, matching what
                    // Touch does for normal mode.
                    if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                    {
                        MathGameManager.ProxyFace.GameSet();
                    }
                    SliderController.ProxyFace.MoveLeft(() =>
                    {
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            FindObjectOfType<TypeLayoutSelection>().Dispose();
                            FindObjectOfType<TextManager>().Dispose();
                            AudioList.ProxyFace.DisposeAudioAnimation();
                            OverPageManager.ProxyFace.ShowOverPage();
                        }
                        MathGameManager.ProxyFace.NextStep();
                    }, () =>
                    {
                        if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                        {
                            AudioList.ProxyFace.EnableAudioTouch(true, true);
                        }
                    });
                }
            }
            else
            {
                MathGameManager.ProxyFace.SetExamData(false);
                if (OverPageManager.ProxyFace.Has_3squareContent())
                {
                    int id = int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", ""));
                    OverPageManager.ProxyFace.Get_3squareContent(MathGameManager.ProxyFace.step + 1).UpdateMark(id - 1, false);
                }
                // The wrongly chosen object's sprite is fetched for feedback on panel step + 1.
                var chosenSprite = StaticConfig.ProxyFace.getQuestion(MathGameManager.ProxyFace.step)
                    .getSprite(int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", "")) - 1).sprite;
                // Types below 3 show the chosen picture; type 3 marks the chosen object's
                // zero-based index instead.
                if (type < 3)
                {
                    Feedback.ProxyFace.GetPanel(MathGameManager.ProxyFace.step + 1).GetComponent<_2or3setPicture>().UpdateSprite(chosenSprite);
                }
                else
                {
                    Feedback.ProxyFace.GetPanel(MathGameManager.ProxyFace.step + 1).GetComponent<_2or3setPicture>().UpdateMark(int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", "")) - 1);
                }
                MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(1));
            }
        }
        /// <summary>
        /// Grading is delegated to MultiSelect.Submit, which reports pass or fail through the
        /// callback. All state changes run inside that callback, so nothing happens until Submit
        /// invokes it. Unlike CommonPart, no 3-square marks or panel feedback are updated.
        /// </summary>
        void MultiSelectPart()
        {
            FindObjectOfType<MultiSelect>().Submit((passed) =>
            {
                if (!MathGameManager.ProxyFace.test_mode)
                {
                    FindObjectOfType<TextureManager>().ResetStatus();
                    FindObjectOfType<SelectionIron>().ResetStaus();
                    FindObjectOfType<TypeLayoutSelection>().DisableButton();
                    SliderController.ProxyFace.MoveLeft(() =>
                    {
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            FindObjectOfType<TypeLayoutSelection>().Dispose();
                            FindObjectOfType<TextManager>().Dispose();
                            AudioList.ProxyFace.DisposeAudioAnimation();
                            OverPageManager.ProxyFace.ShowOverPage();
                        }
                        MathGameManager.ProxyFace.NextStep();
                    }, () =>
                    {
                        if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                        {
                            AudioList.ProxyFace.EnableAudioTouch(true, true);
                        }
                    });

                }
                if (passed)
                {
                    MathGameManager.ProxyFace.SetExamData(true);
                    MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(0));
                    if (MathGameManager.ProxyFace.test_mode)
                    {
                        FindObjectOfType<TextureManager>().ResetStatus();
                        FindObjectOfType<SelectionIron>().ResetStaus();
                        FindObjectOfType<TypeLayoutSelection>().DisableButton();
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            MathGameManager.ProxyFace.GameSet();
                        }
                        SliderController.ProxyFace.MoveLeft(() =>
                        {
                            if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                            {
                                FindObjectOfType<TypeLayoutSelection>().Dispose();
                                FindObjectOfType<TextManager>().Dispose();
                                AudioList.ProxyFace.DisposeAudioAnimation();
                                OverPageManager.ProxyFace.ShowOverPage();
                            }
                            MathGameManager.ProxyFace.NextStep();
                        }, () =>
                        {
                            if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                            {
                                AudioList.ProxyFace.EnableAudioTouch(true, true);
                            }
                        });
                    }
                }
                else
                {
                    // A failed submission records false and plays effect clip 1; in test mode no
                    // slide starts, so the step stays put.
                    MathGameManager.ProxyFace.SetExamData(false);
                    MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(1));
                }
            });
        }
        /// <summary>
        /// Same flow as CommonPart minus the panel feedback: a wrong answer only records false,
        /// marks the 3-square slot and plays effect clip 1.
        /// </summary>
        void UpAndDownPart()
        {
            if (!MathGameManager.ProxyFace.test_mode)
            {
                FindObjectOfType<TextureManager>().ResetStatus();
                FindObjectOfType<SelectionIron>().ResetStaus();
                FindObjectOfType<TypeLayoutSelection>().DisableButton();
                SliderController.ProxyFace.MoveLeft(() =>
                {
                    if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                    {
                        FindObjectOfType<TypeLayoutSelection>().Dispose();
                        FindObjectOfType<TextManager>().Dispose();
                        AudioList.ProxyFace.DisposeAudioAnimation();
                        OverPageManager.ProxyFace.ShowOverPage();
                    }
                    MathGameManager.ProxyFace.NextStep();
                }, () =>
                {
                    if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                    {
                        AudioList.ProxyFace.EnableAudioTouch(true, true);
                    }
                });
            }
            if (right)
            {
                MathGameManager.ProxyFace.SetExamData(true);
                if (OverPageManager.ProxyFace.Has_3squareContent())
                {
                    int id = int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", ""));

                    OverPageManager.ProxyFace.Get_3squareContent(MathGameManager.ProxyFace.step + 1).UpdateMark(id - 1, true);
                }
                MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(0));
                if (MathGameManager.ProxyFace.test_mode)
                {
                    FindObjectOfType<TextureManager>().ResetStatus();
                    FindObjectOfType<SelectionIron>().ResetStaus();
                    FindObjectOfType<TypeLayoutSelection>().DisableButton();
                    if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                    {
                        MathGameManager.ProxyFace.GameSet();
                    }
                    SliderController.ProxyFace.MoveLeft(() =>
                    {
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            FindObjectOfType<TypeLayoutSelection>().Dispose();
                            FindObjectOfType<TextManager>().Dispose();
                            AudioList.ProxyFace.DisposeAudioAnimation();
                            OverPageManager.ProxyFace.ShowOverPage();
                        }
                        MathGameManager.ProxyFace.NextStep();
                    }, () =>
                    {
                        if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                        {
                            AudioList.ProxyFace.EnableAudioTouch(true, true);
                        }
                    });
                }
            }
            else
            {
                MathGameManager.ProxyFace.SetExamData(false);
                if (OverPageManager.ProxyFace.Has_3squareContent())
                {
                    int id = int.Parse(MathGameManager.ProxyFace.temp_object.name.Replace("object_", ""));

                    OverPageManager.ProxyFace.Get_3squareContent(MathGameManager.ProxyFace.step + 1).UpdateMark(id - 1, false);
                }
                MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(1));
            }
        }
        /// <summary>
        /// Grading comes from LinePools.Submit, and the callback follows the same normal and
        /// test-mode flow as MultiSelectPart.
        /// </summary>
        void DrawLinePart()
        {
            FindObjectOfType<LinePools>().Submit((passed) =>
            {
                if (!MathGameManager.ProxyFace.test_mode)
                {
                    FindObjectOfType<TextureManager>().ResetStatus();
                    FindObjectOfType<SelectionIron>().ResetStaus();
                    FindObjectOfType<TypeLayoutSelection>().DisableButton();
                    SliderController.ProxyFace.MoveLeft(() =>
                    {
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            FindObjectOfType<TypeLayoutSelection>().Dispose();
                            FindObjectOfType<TextManager>().Dispose();
                            AudioList.ProxyFace.DisposeAudioAnimation();
                            OverPageManager.ProxyFace.ShowOverPage();
                        }
                        MathGameManager.ProxyFace.NextStep();
                    }, () =>
                    {
                        if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                        {
                            AudioList.ProxyFace.EnableAudioTouch(true, true);
                        }
                    });
                }

                if (passed)
                {
                    MathGameManager.ProxyFace.SetExamData(true);
                    MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(0));
                    if (MathGameManager.ProxyFace.test_mode)
                    {
                        FindObjectOfType<TextureManager>().ResetStatus();
                        FindObjectOfType<SelectionIron>().ResetStaus();
                        FindObjectOfType<TypeLayoutSelection>().DisableButton();
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            MathGameManager.ProxyFace.GameSet();
                        }
                        SliderController.ProxyFace.MoveLeft(() =>
                        {
                            if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                            {
                                FindObjectOfType<TypeLayoutSelection>().Dispose();
                                FindObjectOfType<TextManager>().Dispose();
                                AudioList.ProxyFace.DisposeAudioAnimation();
                                OverPageManager.ProxyFace.ShowOverPage();
                            }
                            MathGameManager.ProxyFace.NextStep();
                        }, () =>
                        {
                            if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                            {
                                AudioList.ProxyFace.EnableAudioTouch(true, true);
                            }
                        });
                    }
                }
                else
                {
                    MathGameManager.ProxyFace.SetExamData(false);
                    MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(1));
                }
            });
        }

        /// <summary>
        /// Like DrawLinePart but graded by DragListener.Submit. Both second slide callbacks also
        /// call ResetData on the DragListener, and ?. skips the call when FindObjectOfType finds
        /// none.
        /// </summary>
        void DragPart()
        {
            FindObjectOfType<DragListener>().Submit((passed) =>
            {
                if (!MathGameManager.ProxyFace.test_mode)
                {
                    FindObjectOfType<TextureManager>().ResetStatus();
                    FindObjectOfType<SelectionIron>().ResetStaus();
                    FindObjectOfType<TypeLayoutSelection>().DisableButton();
                    SliderController.ProxyFace.MoveLeft(() =>
                    {
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            FindObjectOfType<TypeLayoutSelection>().Dispose();
                            FindObjectOfType<TextManager>().Dispose();
                            AudioList.ProxyFace.DisposeAudioAnimation();
                            OverPageManager.ProxyFace.ShowOverPage();
                        }
                        MathGameManager.ProxyFace.NextStep();
                    }, () =>
                    {
                        FindObjectOfType<DragListener>()?.ResetData();
                        if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                        {
                            AudioList.ProxyFace.EnableAudioTouch(true, true);
                        }
                    });
                }

                if (passed)
                {
                    MathGameManager.ProxyFace.SetExamData(true);
                    MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(0));
                    if (MathGameManager.ProxyFace.test_mode)
                    {
                        FindObjectOfType<TextureManager>().ResetStatus();
                        FindObjectOfType<SelectionIron>().ResetStaus();
                        FindObjectOfType<TypeLayoutSelection>().DisableButton();
                        if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                        {
                            MathGameManager.ProxyFace.GameSet();
                        }
                        SliderController.ProxyFace.MoveLeft(() =>
                        {
                            if (MathGameManager.ProxyFace.step == MathGameManager.ProxyFace.max_step - 1)
                            {
                                FindObjectOfType<TypeLayoutSelection>().Dispose();
                                FindObjectOfType<TextManager>().Dispose();
                                AudioList.ProxyFace.DisposeAudioAnimation();
                                OverPageManager.ProxyFace.ShowOverPage();
                            }
                            MathGameManager.ProxyFace.NextStep();
                        }, () =>
                        {
                            FindObjectOfType<DragListener>()?.ResetData();
                            if (MathGameManager.ProxyFace.step < MathGameManager.ProxyFace.max_step && !MathGameManager.ProxyFace.isOver)
                            {
                                AudioList.ProxyFace.EnableAudioTouch(true, true);
                            }
                        });
                    }
                }
                else
                {
                    MathGameManager.ProxyFace.SetExamData(false);
                    MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(1));
                }
            });
        }
        /// <summary>
        /// AudioList.Touch calls this to lock the button while narration plays. The collider turns
        /// on only when value is true and the button is selected, so EnableButton(true) after
        /// ResetStatus keeps it off.
        /// </summary>
        public void EnableButton(bool value)
        {
            button.gameObject.GetComponent<BoxCollider>().enabled = isSelect && value;
        }
        /// <summary>
        /// true deactivates the button's GameObject and false reactivates it.
        /// </summary>
        public void HideButton(bool value)
        {
            if (value)
            {
                button.gameObject.SetActive(false);
            }
            else
            {
                button.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Maps EffectType.Right to SetExamData(true) with effect clip 0 and every other value to
        /// false with clip 1. This is the same pair that the handlers write out inline.
        /// </summary>
        private void PlayAudio(EffectType type)
        {
            if(type == EffectType.Right)
            {
                MathGameManager.ProxyFace.SetExamData(true);
                MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(0));
            }
            else
            {
                MathGameManager.ProxyFace.SetExamData(false);
                MathGameManager.ProxyFace.PlayPlayer2(AudioList.ProxyFace.GetEffectAudio(1));
            }
        }
    }
}
