using System;
using System.Linq;
using System.Collections.Generic;
using VALRABEX.Graphics;
using Core;

namespace VALRABEX
{
	/// <summary>
	/// Базовый класс элементов управления, включает в себя базовые методы описывающие дефолтное поведение элемента 
	/// </summary>
	public class ctrl
	{
		/// <summary>
		/// Смещение вправо относительно родителя
		/// </summary>
		private int _offsetX;
		/// <summary>
		/// Смещение вверх относительно родителя
		/// </summary>
		private int _offsetY;
		
		/// <summary>
		/// Смещение вправо относительно родителя
		/// </summary>
		private int _left;
		/// <summary>
		/// Смещение вверх относительно родителя
		/// </summary>
		private int _top;
		
		/// <summary>
		/// Ширина элемента
		/// </summary>
		private int _width;
		/// <summary>
		/// Высота элемента
		/// </summary>
		private int _height;
		
		/// <summary>
		/// Активная зона элемента
		/// </summary>
		protected Rectangle _activeRect;
		/// <summary>
		/// Область рисования элемента
		/// </summary>
		protected Rectangle _drawRect;
		
		/// <summary>
		/// Включает / Выключает главную зону класса элемента (напр. зона быстрой прокрутки в сприкливаемом списке)
		/// </summary>
		public bool Enable = true;
		
		/// <summary>
		/// Делегат события клика на элемент
		/// </summary>
		public event EventHandler OnClick;
		
		/// <summary>
		/// Делегат события клика на элемент без возможности выполнения основной функции
		/// </summary>
		public event EventHandler OnClickUnabled;
		
		/// <summary>
		/// Делегат события смещения базовой точки отсчета (напр. вывод элемента в скроллинг лист)
		/// </summary>
		public event EventHandler OnResize;

		/// <summary>
		/// Делегат события рисования элемента
		/// </summary>
		public event EventHandler OnDraw;

		/// <summary>
		/// Делегат события нажатия на элемент
		/// </summary>
		public event EventHandler OnTapDown;
		
		/// <summary>
		/// Делегат события движения пальца по элементу
		/// </summary>
		public event EventHandler OnTapMove;
		
		/// <summary>
		/// Родительский элемент
		/// </summary>
		public ctrl _parent;
		
		/// <summary>
		/// Дочерние элементы
		/// </summary>
		public List<ctrl> Controls;
		
		/// <summary>
		/// Видимость элемента
		/// </summary>
		public bool Visible = true;
		
		/// <summary>
		/// Масштаб элемента
		/// </summary>
		public float Scale = 1.0f;
		
		/// <summary>
		/// Последняя активная зона элемента
		/// </summary>
		protected Rectangle lastActiveRect;

		/// <summary>
		/// Состояние базового элемента: нет действий, нажат или исполняется движение.
		/// </summary>
		protected int DaU;
		
		/// <summary>
		/// Конструктор элемента
		/// </summary>
		public ctrl()
		{
			_parent = null;
			
			// Every event gets an empty handler, so OnResize, OnDraw and OnTapDown can be raised
			// below without a null check.
			OnClick += OC;

			OnClickUnabled += OC;
			
			OnTapDown += OTD;
			
			OnTapMove += OTM;
			
			OnResize += OR;
			
			OnDraw += OD;
			
			Controls = new List<ctrl>();
			
			_left = 0;
			_top = 0;
			
			_width = 1;
			_height = 1;
			
			Enable = true;
		}
		
		protected void OC(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Recomputes both rects. For a child, _activeRect adds the Left/Top of this control and of
		/// every ancestor, while _drawRect leaves out the root's. Only this control's own offset is
		/// added. Example: a child at (10, 20) in a root at (100, 50) draws at (10, 20) and takes
		/// taps at (110, 70).
		/// </summary>
		protected void OR(object sender, EventArgs e)
		{
			int OffX = 0, OffY = 0;
			
			ctrl Temp = this;

			if (Temp.Parent == null) {
				_drawRect = new Rectangle(Temp._left + Temp._offsetX, Temp._top + Temp._offsetY, _width, _height);
				_activeRect = new Rectangle(Temp._left + Temp._offsetX, Temp._top + Temp._offsetY, _width, _height);
			} else {
				while (Temp != null) {
					
					if (Temp.Parent == null)
						_drawRect = new Rectangle(OffX + _offsetX, OffY + _offsetY,_width, _height);
					
					OffX += Temp._left;
					OffY += Temp._top;
					
					Temp = Temp.Parent;
				}
				
				_activeRect = new Rectangle(OffX + _offsetX, OffY + _offsetY,_width, _height);
			}

			//применим для всех дочерних дужинных...
			for (int i = 0; i < Controls.Count; i++) {
				// Children are recomputed after this one, since their active rects include its
				// Left and Top.
				Controls[i].OnResize(this, EventArgs.Empty);
			}
		}

		protected void OD(object sender, EventArgs e)
		{
			
		}
		
		public virtual void Refresh()
		{
			OnDraw(this, EventArgs.Empty);
			foreach (var item in Controls) {
				item.Refresh();
			}
		}
		
		protected void OTD(object sender, EventArgs e)
		{
			// A pressed control shrinks; nothing in this class sets Scale back.
			Scale = 0.8f;
		}

		
		protected void OTM(object sender, EventArgs e)
		{
			Scale = 0.8f;
		}
		
		
		/// <summary>
		/// Метод вызывается при нажатии на элемент (tap)
		/// </summary>
		/// <param name="MouseCoords">Координаты нажатия</param>
		/// <returns>Возвращает код обработки</returns>
		public int MouseDown(ref Vector2 MouseCoords)
		{
			// The press state is reset before any check, so a hidden control also forgets an
			// earlier press.
			DaU = 0;
			lastActiveRect = null;
			
			if (!Visible)
				return -1;
			
			if (MouseCoords == null)
				return -1;
			
			// Children are asked first, in list order. The first one that takes the tap wins and
			// its index is returned, so this control's own press is never recorded.
			for (int i = 0; i < Controls.Count; i++) {
				if (Controls[i].MouseDown(ref MouseCoords) != -1) {
					return i;
				}
			}
			
			// Null until a setter has run OR.
			if (_activeRect == null)
				return -1;
			
			if (_activeRect.Left <= MouseCoords.X && _activeRect.Top <= MouseCoords.Y &&
			    _activeRect.Right >= MouseCoords.X && _activeRect.Bottom >= MouseCoords.Y) {
				DaU = 1;
				// The caller's coordinates are cleared on a hit, so any later control handed the
				// same reference returns -1.
				MouseCoords = null;
				lastActiveRect = _activeRect;
				OnTapDown(this, EventArgs.Empty);
				return 1;
			}
			
			return -1;
		}

		/// <summary>
		/// Метод вызывается при движении пальца по элементу
		/// </summary>
		/// <param name="MouseCoords">Координаты тачскрина</param>
		/// <returns>Возвращает код обработки</returns>
		public int MouseMove(Vector2 MouseCoords)
		{
			if (!Visible) {
				DaU = 0;
				return -1;
			}
			
			for (int i = 0; i < Controls.Count; i++) {
				if (Controls[i].MouseMove(MouseCoords) != -1) {
					return i;
				}
			}

			if (DaU == 0)
				return -1;
			
			// The press survives a move only while the finger stays inside the rect it went down
			// in; once the finger leaves, the press is gone for good.
			DaU = 0;
			
			if (lastActiveRect == null)
				return -1;
			
			if (lastActiveRect.Left <= MouseCoords.X && lastActiveRect.Top <= MouseCoords.Y &&
			    lastActiveRect.Right >= MouseCoords.X && lastActiveRect.Bottom >= MouseCoords.Y) {
				DaU = 1;
				return 1;
			} else {
				lastActiveRect = null;
				return -1;
			}
		}

		/// <summary>
		/// Метод вызывается при отпускании пальца с экрана
		/// </summary>
		/// <param name="MouseCoords">Координаты тачскрина</param>
		public int MouseUp(Vector2 MouseCoords)
		{
			for (int i = 0; i < Controls.Count; i++) {
				if (Controls[i].MouseUp(MouseCoords) != -1) {
					return i;
				}
			}

			// A click needs a press still alive after the last move and a release inside the rect
			// recorded at the press, not the current one. Visibility is not checked here.
			if (DaU != 1)
				return -1;
			
			if (lastActiveRect == null)
				return -1;
			
			if (lastActiveRect.Left <= MouseCoords.X && lastActiveRect.Top <= MouseCoords.Y &&
			    lastActiveRect.Right >= MouseCoords.X && lastActiveRect.Bottom >= MouseCoords.Y) {
				DaU = 0;
				onClick(EventArgs.Empty);
				lastActiveRect = null;
				return 1;
			} else {
				lastActiveRect = null;
				DaU = 0;
				return -1;
			}
		}
		
		public ctrl Parent
		{
			get {
				return _parent;
			}
			// Adds this control to the parent's children and lays it out at once; a null value
			// throws.
			set {
				_parent = value;
				_parent.Controls.Add(this);
				OnResize(this, EventArgs.Empty);
			}
		}
		
		public int OffsetX
		{
			get {
				return _offsetX;
			}
			set {
				_offsetX = value;
				OnResize(this, EventArgs.Empty);
			}
		}
		
		public int OffsetY
		{
			get {
				return _offsetY;
			}
			set {
				_offsetY = value;
				OnResize(this, EventArgs.Empty);
			}
		}
		
		public int Left
		{
			get {
				return _left;
			}
			set {
				_left = value;
				OnResize(this, EventArgs.Empty);
			}
		}

		public int Top
		{
			get {
				return _top;
			}
			set {
				_top = value;
				OnResize(this, EventArgs.Empty);
			}
		}

		public int Width
		{
			get {
				return _width;
			}
			set {
				_width = value;
				OnResize(this, EventArgs.Empty);
			}
		}

		public int Height
		{
			get {
				return _height;
			}
			set {
				_height = value;
				OnResize(this, EventArgs.Empty);
			}
		}

		
		protected virtual void onClick(EventArgs e)
		{
			if (Enable) {
				if (OnClick != null)
					OnClick(this, e);
			} else {
				if (OnClickUnabled != null)
					OnClickUnabled(this, e);
			}
		}
		
		/// <summary>
		/// Returns the active rect, which includes the root's Left/Top, unlike _drawRect.
		/// </summary>
		public virtual Rectangle DrawingRect
		{
			get {
				return _activeRect;
			}
		}

		public virtual void Release()
		{
			for (int i = 0; i < Controls.Count(); i++) {
				
				Controls[i].Release();
			}
		}
	}
}
