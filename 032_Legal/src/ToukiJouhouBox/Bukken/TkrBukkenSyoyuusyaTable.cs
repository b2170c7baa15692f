/*
 * Builds the list of TkrSyoyuusya entries by replaying a TkrToukiSummaryCollection in its
 * enumeration order, then exposes that list as an enumerable. For each summary whose
 * ToukiType.IsIten is true, the Mochibun of existing entries named in GimusyaList is recalculated
 * first. Only then are the summary's HitoList people added or updated by name. After the replay,
 * entries whose HasMochibun() is false are dropped. SearchHito links these steps by finding
 * entries by name.
 */
namespace Legal.ToukiJouhouBox.Bukken {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  public class TkrBukkenSyoyuusyaTable : IEnumerable<TkrSyoyuusya> {
    private List<TkrSyoyuusya> _items = new List<TkrSyoyuusya>();

    internal void EvalSyoyuukenToukiRireki(TkrToukiSummaryCollection syoyuukenRireki) {
      foreach(TkrToukiSummary item in syoyuukenRireki) {
        // EvalGimusyaInfo runs before EvalSyoyuusyaList, so it adjusts entries left by earlier
        // summaries rather than people this summary adds.
        if(item.ToukiType.IsIten) {
          EvalGimusyaInfo(item);
        }
        EvalSyoyuusyaList(item);
      }
      // Removals are collected first because removing from _items while enumerating it would throw
      // InvalidOperationException.
      List<TkrSyoyuusya> removeList = new List<TkrSyoyuusya>();
      foreach(TkrSyoyuusya syoyuusya in _items) {
        if(syoyuusya.HasMochibun() == false) {
          removeList.Add(syoyuusya);
        }
      }
      foreach(TkrSyoyuusya syoyuusya in removeList) {
        if(_items.Contains(syoyuusya)) {
          _items.Remove(syoyuusya);
        }
      }
          
    }

    private void EvalGimusyaInfo(TkrToukiSummary summary) {
      // With no GimusyaList entries, a lone existing entry gets CalcThisMochibun with the HitoList
      // sum. With two or more entries, each is set to "0". With none, nothing changes.
      if(summary.ToukiType.GimusyaList.Count < 1) {
        if(_items.Count == 1) {
          string sumMochibun = summary.HitoList.SumMochibun();
          TkrSyoyuusya shoyuusha = _items[0];
          shoyuusha.CalcThisMochibun(sumMochibun, false);
        } else if(_items.Count > 1) {
          foreach(TkrSyoyuusya syoyuusya in _items) {
            syoyuusya.Mochibun = "0";
          }
        }
      } else if(summary.ToukiType.GimusyaList.Count == 1) {
        TkrHitoValue gimusya = summary.ToukiType.GimusyaList[0];
        TkrSyoyuusya shoyuusha = SearchHito(gimusya.Name);
        if(shoyuusha != null) {
          string shoyuuBunsi = gimusya.Mochibun;
          if(!string.IsNullOrEmpty(shoyuuBunsi)) {
            shoyuusha.CalcThisMochibun(shoyuuBunsi, false);
          } else {
            string sumMochibun = summary.HitoList.SumMochibun();
            shoyuusha.CalcThisMochibun(sumMochibun, false);
          }
        }
      } else if(summary.ToukiType.GimusyaList.Count > 1) {
        foreach(TkrHitoValue gimusya in summary.ToukiType.GimusyaList) {
          TkrSyoyuusya shoyuusha = SearchHito(gimusya.Name);
          if(shoyuusha != null) {
            string shoyuuBunsi = gimusya.Mochibun;
            if(!string.IsNullOrEmpty(shoyuuBunsi)) {
              shoyuusha.CalcThisMochibun(shoyuuBunsi, false);
            } else {
              // Unlike the single-entry case, an empty Mochibun here gives "0" instead of falling
              // back to the HitoList sum.
              shoyuusha.Mochibun = "0";
            }
          }
        }
      }
    }
    private void EvalSyoyuusyaList(TkrToukiSummary summary) {
      foreach(TkrHitoProxy hito in summary.HitoList) {
        TkrSyoyuusya syoyuusya = SearchHito(hito.Name);
        // A name that no entry matches creates a new entry, while a matched name updates the
        // existing entry in place.
        if(syoyuusya == null) {
          syoyuusya = new TkrSyoyuusya(hito);
          _items.Add(syoyuusya);
        } else {
          syoyuusya.UpdateHito(hito);
        }
      }
    }
    public TkrSyoyuusya SearchHito(string name) {
      // Null or empty names return null without scanning. Otherwise the first match in insertion
      // order wins.
      if(!string.IsNullOrEmpty(name)) {
        foreach(TkrSyoyuusya syoyuusya in _items) {
          if(syoyuusya.IsMatchShimei(name)) {
            return syoyuusya;
          }
        }
      }
      return null;
    }

    public IEnumerator<TkrSyoyuusya> GetEnumerator() {
      return _items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return this.GetEnumerator();
    }
      
  }
     
}
