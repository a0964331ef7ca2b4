using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the crossword selection state: the selected word, the selected cell inside it and the
/// 1-based question number. Other scripts reach it through the static Instance.
/// </summary>
public class GridInteraction : MonoBehaviour
{
	
	
	private int index;
	private Transform selectedcell;
	
	private GridWord selectedword;
	private QuationClass currentQuation;
	public Text quationText;
	
	//variables defined for sprites
	public Sprite cellSelectedSprite;
	public Sprite cellNormalSprite;
	public Sprite wordSelectedSprite;
	public Sprite wordCompleteSprite;
	public Sprite greenSprite;

	//variable for class instance
	private static GridInteraction gridinterationInstance;

	//using properties as public getter methode
	public static GridInteraction Instance
	{
		get
		{
			return gridinterationInstance;
		}
	}
	//Awake called during script initialisation
	void Awake()
	{
		// The static instance is set here, so the last GridInteraction to run Awake is the one
		// Instance returns. The selected cell starts empty until a question is picked.
		gridinterationInstance = this;
		currentSelectedCell = null;
	}
	
	//using properties to get and set variable
	public GridWord currentSelectedWord
	{
		get
		{
			return this.selectedword;
		}
		set
		{
			this.selectedword = value;
		}
	}

	//using properties to get and set variable
	public Transform currentSelectedCell
	{
		get
		{
			return this.selectedcell;
		}
		set
		{
			this.selectedcell = value;
		}
	}

	/// <summary>
	/// This is a 1-based question number, and it is also used as the word id string. NextQuation
	/// wraps Count back to 1 and PrevQuation wraps 1 up to Count. For example, with 10 questions
	/// the next after 10 is 1.
	/// </summary>
	public int QuationIndex
	{
		get
		{
			return this.index;
		}
		set
		{
			this.index = value;
		}
	}

	//checking all cell are filled for word
	public bool checkAllCellsAreFilled()
	{
		// An empty cell list counts as all filled and returns true.
		for(int i=0;i<GridGenerator.Instance.gridcellScriptList.Count;i++)
		{
			if(!GridGenerator.Instance.gridcellScriptList[i].isFilled)
			{
				return false;
			}
		}
		return true;
	}
	
	//when user click on OK button this function is called(OK button is Enter Key Button)
	[ContextMenu("selectNextKey")]
	public void selectNextKey()
	{
		//set currentselectedcell sprite and selectedSprite to default 
		if(currentSelectedCell != null)
		{
			currentSelectedCell.GetComponent<CellScript>().cellSelectedImage.enabled = false;
		}

		// getIndex of the cell in word.wordCells 
		int index = currentSelectedWord.wordCells.IndexOf(currentSelectedCell);
		//check wether all cells are filled
		bool shouldFill = checkCellsAreFilledForWord(currentSelectedWord);
		
		//making sure index is not negative
		if(index < 0)
			index = 0;
		
		//making sure if the index is over the word.wordcells count then select the first cell 
		//index+1 is for specifying the index of next cell to be selected
		if(index > currentSelectedWord.wordCells.Count - 2)
		{
			//if all cells are filled then select next question/word
			if(shouldFill)
			{
				selectNextQuation();
			}
			else
			{
				//selecting next cell for word
				selectNextCellForWord(true,index);
			}

		}
		else
		{
			//check all word cells have been filled or not
			if(shouldFill)
			{
				//check whether the current cell holds the solution
				CellScript cellscript = currentSelectedCell.GetComponent<CellScript>();
				// This compares the whole text, while the other correctness checks compare only
				// the first character.
				if(cellscript.InputText.text == cellscript.SolutionText.text)
				{
					selectNextQuation();
				}
				else
				{
					//selecting next cell for word
					selectNextCellForWord(false,index);
				}
			}
			else
			{
				//Searching empty word cell in lists
				index = selectNextCellForWord(false,index);
				// The loop only ends on a cell that is not filled. The check above found at least
				// one such cell in the word, and the cell index wraps around the word.
				while(currentSelectedCell.GetComponent<CellScript>().isFilled) 
				{
					//selecting next cell for word
					index = selectNextCellForWord(false,index);
				}
			}

		}

	}

	//selecting next question(word)
	private void selectNextQuation()
	{

		//Go to the next available question
		NextQuation();
		//check whether the current cell is filled or not (a full grid has no empty cell to go on to)
		if(currentSelectedCell.GetComponent<CellScript>().isFilled && !checkAllCellsAreFilled())
		{
			//if the cell is filled then go to next cell
			selectNextKey();
		}

	}

	//selecting selecting next cell for words
	//ShouldBeUnfilled:check wether the cell should be unFilled
	//index:index of the current selected cell
	private int selectNextCellForWord(bool ShouldBeUnfilled,int index)
	{
		//check wether the cell should be unfilled
		if(ShouldBeUnfilled)
		{
			//getting the next UnFilled celll index
			int j  = getUnFilledCellIndex(currentSelectedWord,index);
			//setting selected(currentSelected) cell for the word
			currentSelectedCell = currentSelectedWord.wordCells[j];
			//getting the cell script from currentselected cell
			CellScript cellScript= currentSelectedCell.GetComponent<CellScript>();

			
			//check wether the cell can be edited
			if(cellScript.CanEdit)
			{
				//updating the sprites
				cellScript.cellImage.sprite = wordSelectedSprite;
				// The new cell gets alpha 1 so its selection highlight shows.
				cellScript.cellSelectedImage.color = new Color(1,1,1,1);
				cellScript.cellSelectedImage.enabled = true;
			}

			// Returns the index of the newly selected cell, or -1 if the word has no cell that is
			// unfilled, not a hint and not locked.
			return j;
		}
		else
		{
			//setting selcted cell for the word from the list of word cell using index
			currentSelectedCell = currentSelectedWord.wordCells[index];
			//getting the cell script from currentselected cell
			CellScript cellScript = currentSelectedCell.GetComponent<CellScript>();
			//check wether the cell can be edited
			if(cellScript.CanEdit)
			{
				//updating the cell sprites (normal image and seected image)
				cellScript.cellImage.sprite = wordSelectedSprite;
				// The cell being left keeps its selected image enabled but at alpha 0, so only the
				// next cell shows the highlight.
				cellScript.cellSelectedImage.color = new Color(1,1,1,0);
				cellScript.cellSelectedImage.enabled = true;
				

				if(cellScript.isHintCell)
				{
					// Hint cells always show the completed sprite, even while their word is
					// selected.
					cellScript.cellImage.sprite=wordCompleteSprite;
					cellScript.cellSelectedImage.sprite=wordCompleteSprite;
				}
			}
			//setting selcted cell for the word from the list of word cell using index+1 (index+1) is used for setting next word cell on the word
			index++;
			//making sure if the index is over the word.wordcells count then select the first cell
			if(index >= currentSelectedWord.wordCells.Count)
			{
				// Wraps to the first cell. For example, with 5 cells, leaving index 4 selects
				// index 0.
				index = 0;
			}

			//setting selected cell for the word from the list of word cell using index 
			currentSelectedCell = currentSelectedWord.wordCells[index];
			//getting the cell script from currentselected cell
			cellScript = currentSelectedCell.GetComponent<CellScript>();
			//check wether the cell can be edited
			if(cellScript.CanEdit)
			{
				//updating the sprites
				cellScript.cellImage.sprite = wordSelectedSprite;
				cellScript.cellSelectedImage.color = new Color(1,1,1,1);
				cellScript.cellSelectedImage.enabled = true;
			}

			// Returns the index of the cell selected after the move, not the one passed in.
			return index;
		}
	}

	//to get the first unfilled cell index in a word
	public int getUnFilledCellIndex(GridWord word,int index)
	{
		// Scans the word circularly, starting at index and visiting each cell once. For example,
		// with 4 cells and index 2 it checks 2, 3, 0, 1. The wrap only fires when j equals Count,
		// so index must be in the range 0 to Count-1.
		int j  = index;

		//check for all cells in the word
		for(int i = 0; i < word.wordCells.Count; i++)
		{
			//making suffer that the current incrementing index is less than the wordCell count
			if(j == word.wordCells.Count)
				j = 0;
			//geting the cell script on the index of the word cell
			CellScript cellscript = word.wordCells[j].GetComponent<CellScript>();
			//check wether cell is not fill hinted and  correctly locked 
			if(!cellscript.isFilled && !cellscript.isHintCell && !cellscript.correctAndLocked)
			{
				Debug.Log("i="+j+" characterin="+index);
				// Filled cells, hint cells and cells already locked as correct are skipped.
				return j;
			}
			//incrementing the index
			j++;
		}
		
		Debug.Log("there is no unFilled cell in the word");
		// -1 means every cell is filled, a hint or locked.
		return -1;
		
	}

	//to get the word Id from cell
	//Cell: current cell
	//ShouldUseCurrentWord:check wether to search the current word first
	public string GetWordIdFromCell(Transform Cell,bool ShouldUseCurrentWord)
	{
		// When a cell belongs to two crossing words, the current word wins if asked. Otherwise the
		// first other word in parser order that holds the cell wins. Passing true needs a selected
		// word.
		int index;

		//check wether to search the current word first
		if(ShouldUseCurrentWord)
		{
			//getting index of cell in the current selected word
			index=currentSelectedWord.wordCells.IndexOf(Cell);
			
			//check wether the index is grater than zeros
			if(index>-1)
			{
				//returning current selected word id
				return currentSelectedWord.word_id;
			}
		}

		//loop for all words
		for(int i=0;i<XmlParser.Instance.gridWords.Count;i++)
		{
			//making sure skiping current selected word
			if(XmlParser.Instance.gridWords[i]!=currentSelectedWord)
			{
				//getting Index of cell in XmlParser.Instance.gridWords[i].words
				index=XmlParser.Instance.gridWords[i].wordCells.IndexOf(Cell);
				//check wether index is grater than zero
				if(index > -1)
				{
					//returning word id 
					return XmlParser.Instance.gridWords[i].word_id;
				}
			}
		}
		// The failure value is the string "-1", not null.
		Debug.Log("no word found");

		//returning -1(not found )
		return "-1";
	}

	//getting the quation class from id
	public QuationClass getQuationById(string id)
	{
		//check for all id in quations xml
		for(int i=0;i<XmlParser.Instance.gridquations.Count;i++)
		{
			//getting word_id of XmlParser.Instance.gridquations[i] and returning
			if(XmlParser.Instance.gridquations[i].word_id == id)
			{
				return XmlParser.Instance.gridquations[i];
			}
		}

		// An unmatched id falls back to the first question, so callers never get null. This needs
		// at least one question loaded.
		Debug.Log("id not found");
		//if we are not able to find then return
		return XmlParser.Instance.gridquations[0];
	}
	
	//checking cell are filled for word
	private bool checkCellsAreFilledForWord(GridWord word)
	{
		//check for all cell in word
		for(int i = 0; i < word.wordCells.Count; i++)
		{
			//getting cell script from word.wordCell[i]
			CellScript cellscript = word.wordCells[i].GetComponent<CellScript>();
			//checking if(wordCell[i]) is not filled then return
			if(!cellscript.isFilled)
			{
				return false;
			}
		}

		//finally return true
		return true;
	}

	//checking cell are correct for word
	private bool checkCellsAreCorrectForWord(GridWord word)
	{
		//check for all cell in word
		for(int i = 0; i < word.wordCells.Count; i++)
		{
			//check wether word.wordCells[i] is not null 
			if(word.wordCells[i] != null)
			{
				//geting cell script from word.wordCells[i]
				CellScript cellscript = word.wordCells[i].GetComponent<CellScript>();
				//check wether input text is not correct in that cell or not
				if(cellscript.InputText.text == string.Empty || cellscript.InputText.text.ToCharArray()[0] != cellscript.SolutionText.text.ToCharArray()[0])
				{
					//returning false, if input text in cell is not correct
					return false;
				}
			}
		}

		//finally return true
		return true;
	}
	public void DeselectAllWords()
	{
		for(int i = 0; i < XmlParser.Instance.gridWords.Count; i++)
		{
			// Resets every word's cells to their unselected look, one question at a time.
			Instance.DeselectAllTheCell(Instance.getQuationById(XmlParser.Instance.gridWords[i].word_id));

		}
	}
	
	//the selected color when cells are selected will be changed to INPROGRESS color through this function
	public void DeselectAllTheCell(QuationClass quation)
	{
		int wordcellslength;

		for(int i = 0; i < XmlParser.Instance.gridWords.Count; i++)
		{
			
			// Only the cells of the matching word are reset. UpdateVisual runs before the selected
			// image is hidden.
			if(XmlParser.Instance.gridWords[i].word_id == string.Empty+quation.word_id)
			{
				wordcellslength = XmlParser.Instance.gridWords[i].wordCells.Count;
				for(int j = 0; j < wordcellslength; j++)
				{
					CellScript cellscript = XmlParser.Instance.gridWords[i].wordCells[j].GetComponent<CellScript>();
					cellscript.UpdateVisual(true);
					XmlParser.Instance.gridWords[i].wordCells[j].GetComponent<CellScript>().cellSelectedImage.enabled = false;
				}
			}
		}

		// This flags the currently selected word, whatever question was passed in. It does nothing
		// while the game is still initialising.
		if(!GameManagerScript.Instance.initializing && !Instance.currentSelectedWord.isChecked)
        {
            Instance.currentSelectedWord.isChecked=true;
        }

	}
	
	//make all cell white after scale and color animation complete
	private IEnumerator setFadeOutAfterScale(GridWord word)
	{
		//wait till the alpha animation complete
		yield return new WaitForSeconds(word.wordCells.Count*0.05f);
		// Cells fade one after another, 0.05 s apart, with each fade lasting 0.25 s. The first
		// wait is 0.05 s per cell, so 6 cells wait 0.3 s.
		int i=0;
		//loop for all cells
		while(i<word.wordCells.Count)
		{
			//declare cellscript
			CellScript cellscript=null;
			//getting word.wordCells[i] cell script
			if(word.wordCells!=null)
				cellscript=word.wordCells[i].GetComponent<CellScript>();
			if(cellscript!=null)
			{
				//fade out the cell
				StartCoroutine(FadeTo(0.0f,0.25f,cellscript));
			}
			i++;
			//wait for the above animation to complete
			yield return new WaitForSeconds(0.05f);
		}
		
	}
	
	//fade the cell to white color
	private IEnumerator FadeTo(float aValue, float aTime,CellScript cell)
	{
		//storing original alpha value
		float alpha = cell.cellSelectedImage.color.a;
		
		// t grows by deltaTime divided by aTime, so the fade takes about aTime seconds whatever
		// the frame rate. The lerp starts from the alpha captured before the loop.
		for (float t = 0f; t < 1f; t += Time.deltaTime/aTime)
		{
			//creating anew color with changed alpha value
			Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha,aValue,t));
			//changing alpha near to destination showing the fading effect
			cell.cellSelectedImage.color = newColor;
			yield return null;
		}
		//making sure that the color is completely transparent at the end
		cell.cellSelectedImage.color = new Color(1, 1, 1, 0);
	}
	
	//called when a question or word is selected i,e selection of word are cell in the grid occurs
    //wordId:id of the word which is selected(word_id=wordId)
    //currentcell: current cell to be selected(null when no cell is selected)
    
	public void OnSelectedQuation(string wordId, Transform currentcell = null)
	{
		//check wether currentquation contains data
		if(currentQuation!=null)
		{
			//set the cell back to default
			DeselectAllTheCell(currentQuation);
		}
       
        //set current question cell
		currentQuation = getQuationById(string.Empty+wordId);
		
        //storing the old currentselected word 
		GridWord prevSelectedWord = currentSelectedWord;
        
        //looping for all words in the XmlParser.Instance.gridWords
        for(int i=0;i<XmlParser.Instance.gridWords.Count;i++)
        {
           //check wether XmlParser.Instance.gridWords[displayword_id] is equal to wordId
            if(XmlParser.Instance.gridWords[i].word_id == string.Empty+wordId)
            {
				//set the current selected word
                currentSelectedWord = XmlParser.Instance.gridWords[i];
                //looping for all cell in the word
				for(int j = 0; j < XmlParser.Instance.gridWords[i].wordCells.Count; j++)
				{
					
					//getting cell script from the word_Cell on the index j
					CellScript cellscript	= XmlParser.Instance.gridWords[i].wordCells[j].GetComponent<CellScript>();
					
					//check wether the cell can be edited
					if(cellscript.CanEdit)
					{
						//check wether the currentcell is null
						if(currentcell == null)
						{
							//set the cells selected sprite 
							cellscript.cellSelectedImage.sprite=cellSelectedSprite;
							//set selcted cells selected color
							cellscript.cellSelectedImage.color = new Color(1,1,1,1);
							//activate selected cell image
							cellscript.cellSelectedImage.enabled = true;
							
                            //setting currentselected cell to first cell
							Instance.currentSelectedCell=XmlParser.Instance.gridWords[i].wordCells[j];
							//setting local current cell to this score current cell
							currentcell=Instance.currentSelectedCell;

						}

                        //set cell sprite to wordSelectedSprite of the cell script
						cellscript.cellImage.sprite=wordSelectedSprite;

						
                        //check wether the cell is hint cell or not
						if(cellscript.isHintCell)
						{
							// Hint cells keep the completed sprite inside a selected word.
							cellscript.cellImage.sprite=wordCompleteSprite;
							cellscript.cellSelectedImage.sprite=wordCompleteSprite;
						}
						
					
					}
					
					
				}
			
            }

            //looping for all the word keyboard cells and disabling them at initial state for reselection
			for(int j = 0; j < XmlParser.Instance.gridWords[i].keyBoardCells.Count; j++)
			{
				// Every word's keyboard keys are hidden here. Only the selected word's keys that
				// are not disabled are shown again after the loop.
				XmlParser.Instance.gridWords[i].keyBoardCells[j].SetActive(false);
			}

			//highlighting the current cell unless all its letters are filled
			if(currentcell != null)
			{
				// With no cell passed in, this is the first editable cell of the word, set above.
				// After that first cell, later cells skip the selection block.
				CellScript currentCellScript = currentcell.GetComponent<CellScript>();
				// A cell whose letters are all filled is not given the selection highlight.
				if(!currentCellScript.allLettersFilled)
				{
					currentCellScript.cellImage.sprite = wordSelectedSprite;
					currentCellScript.cellSelectedImage.sprite = cellSelectedSprite;
					currentCellScript.cellSelectedImage.color = new Color(1,1,1,1);
					currentCellScript.cellSelectedImage.enabled = true;

					//check wether the cell is hint cell or not
					if(currentCellScript.isHintCell)
					{
						currentCellScript.cellImage.sprite=wordCompleteSprite;
						currentCellScript.cellSelectedImage.sprite=wordCompleteSprite;
					}
				}
			}
            
        }

        //setting quation text from the selected question class
		QuationClass selectedQuation = getQuationById(currentSelectedWord.word_id);
		// The question text is shown as "number. text".
		quationText.text = selectedQuation.number + ". " + selectedQuation.quation;
		
        //loop for all the word in current selected word
		for(int j = 0; j < currentSelectedWord.keyBoardCells.Count; j++)
		{
            //check wether word in word key board is not disabled
			if(!currentSelectedWord.keyBoardCells[j].GetComponent<InputKeyboardKey>().isDisable)
			{
                //setting word keys as active because using word demands keybord word keys
				currentSelectedWord.keyBoardCells[j].SetActive(true);
			}
		}
		
        //enabling the sprite and click effect on the keys which are showing at top of the screen
		InputKeyboard.Instance.enable_disableKeySprites(currentSelectedWord.wordString.Length + 6);

        //chack previosly filled cells
		checkForPreviouslyFilledCells(currentSelectedWord);
		
		// Tile states are not written while initialising or while a saved grid is loading. The
		// previous word is updated only when it differs, so the same word is not updated twice.
		if(!GameManagerScript.Instance.initializing && !GameManagerScript.Instance.gridStateLoading)
		{
            //updating tiles state
			if(prevSelectedWord != currentSelectedWord)
			{
                //updating previously selected word cell states
				GameManagerScript.Instance.UpdateWordCellTileState(prevSelectedWord);
			}
            //updating currently selected word cell states
			GameManagerScript.Instance.UpdateWordCellTileState(currentSelectedWord);
		}
		
        //marking the selected word as modified
		GameManagerScript.Instance.SetWordAsModified(Instance.currentSelectedWord);
		

	}

	//check for all previously filled cell in word
	private void checkForPreviouslyFilledCells(GridWord word)
	{
		//get filled cell list
		List<CellScript> filledcells = getFilledCells(word);

		//look for all filled cells
		for(int i = 0; i < filledcells.Count; i++)
		{
			//disable the filled cell keys from hand
			DisableTheFilledCellsKeysFromHand(filledcells[i],word);
		}
	}

	//getting all filled cells from the word
	private List<CellScript> getFilledCells(GridWord word)
	{
		//initiating the local filledCellScript list
		List<CellScript> filledCellScript	= new List<CellScript>();

		//looping for all the cells in the word
		for(int i = 0; i < word.wordCells.Count; i++)
		{
			//getting the script of the cell on the index i
			CellScript cellscript = word.wordCells[i].GetComponent<CellScript>();

			//check wether the new place cell diction (which means word cell is fresh ) dosen't contain cell(word.wordCells[i])
			if(!word.placedWordCells.ContainsKey(word.wordCells[i])
			   && cellscript.InputText.text != string.Empty && cellscript.InputText.text.ToCharArray()[0] == cellscript.SolutionText.text.ToCharArray()[0])
			{
				//adding script if all conditions meet in above statement
				filledCellScript.Add(cellscript);
			}
		}

		// finally return filledCellScript
		return filledCellScript;
	}

	//disable the keys of the filled cells from hand
	private void DisableTheFilledCellsKeysFromHand(CellScript cellscript,GridWord word)
	{
		//getting the char at 0 position of the input text
		var character = cellscript.InputText.text.ToCharArray()[0];

		//loop for all key boards cell in word
		for(int i = 0; i < word.keyBoardCells.Count; i++)
		{
			//keyboard key script from word.keyBoardCells[i]
			InputKeyboardKey keys= word.keyBoardCells[i].GetComponent<InputKeyboardKey>();

			//check wether the(keys.isDisable) is not disable and (keys.keyValue == character)
			if(!keys.isDisable && keys.keyValue.ToCharArray()[0] == character)
			{
				//set cell scripts (isFilled to true)
				cellscript.isFilled = true;
				//set current key as disabled 
				keys.isDisable = true;
				//deactivate the current keys game object
				word.keyBoardCells[i].SetActive(false);
				//adding cells to the placed dictons in word
				word.placedWordCells.Add(cellscript.transform, word.keyBoardCells[i]);

				// Only one key is used per filled cell, so a repeated letter takes a different key
				// for each cell. getFilledCells leaves out cells already in placedWordCells, so
				// the Add above never sees a duplicate key.
				return;
			}
		}
	}
//selecting next question
	public void NextQuation()
	{
		//check wether Question index is over the maxmimum questions count
		if(QuationIndex >= XmlParser.Instance.gridquations.Count)
		{
			//setting index to 1 (restaring)
            QuationIndex = 1;
		}
		else
		{
            //incrementing index
            QuationIndex += 1;
			
		}

        //setting in selected question
		OnSelectedQuation(string.Empty+QuationIndex);
	}

	//seletcting previous question
	public void PrevQuation()
	{
        //check question index les than or 1
		if(QuationIndex <= 1)
		{
            //setting index to maximam Question count
           QuationIndex = XmlParser.Instance.gridquations.Count;
		}
		else
		{

            //decrementing index
			QuationIndex -= 1;
		}

        //setting in selected question
		OnSelectedQuation(string.Empty +QuationIndex);
	}


}
