/*
 * Holds the sequence panels, with one index selecting the current one. CurrentSequencePanel
 * indexes the list directly, so the list must hold that index, which the empty list right after
 * construction does not. Dispose disposes every panel but leaves them in the list.
 */
using System.Collections.Generic;

namespace MikuMikuMoving
{
    /// <summary>
    /// アタッチメント共通のコントロール(モデル以外の可変部)
    /// </summary>
    class ModelObjOperationControls
    {
        /// <summary>
        /// シーケンスパネル
        /// </summary>
        public List<SequencePanel> sequencePanels;
        /// <summary>
        /// 現在のシーンのシーケンスパネルのインデックス
        /// </summary>
        public int currentSequencePanelIndex;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModelObjOperationControls()
        {
            sequencePanels = new List<SequencePanel>();
            this.currentSequencePanelIndex = 0;
        }

        /// <summary>
        /// 現在のシーケンスパネル
        /// </summary>
        public SequencePanel CurrentSequencePanel
        {
            get { return sequencePanels[this.currentSequencePanelIndex]; }
        }

        public void Dispose()
        {
            foreach (var panel in sequencePanels)
            {
                panel.Dispose();
            }
        }
    }
}
