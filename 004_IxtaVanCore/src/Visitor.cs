/*
 * Runs caller-supplied actions against the current PowerPoint state and offers helpers for
 * animation effects and object lookups. Each RunMacroFor* method reads the application from
 * Initializer, then the active presentation and the window selection, and packs them into
 * BaseMacroArguments. It checks the validity method for its scope and only then invokes the
 * action. Failures in the action are either swallowed (COM exceptions) or passed by message to
 * Initializer.ErrorReporter. The effect helpers filter a timeline sequence by shape and group
 * effects into ShapeEffectsPair objects. The alive checks read one COM property and treat any
 * exception as a deleted object.
 */
using IxtaVan.Core.Model;
using IxtaVan.Core.PPTNative;
using IxtaVan.Core.VBA;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Vbe.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace IxtaVan.Core
{
    public static class Visitor
    {
        /// <summary>
        /// The null-conditional call means that when Initializer.ErrorReporter is unset, the notice
        /// is dropped without any error.
        /// </summary>
        private static void SendNotice(string title, object message)
        {
            Initializer.ErrorReporter?.Notice(title, message);
        }
        /// <summary>
        /// Walks the whole sequence and keeps each effect whose Shape compares equal to the given
        /// shape. A null shape returns an empty list without enumerating the sequence.
        /// </summary>
        public static IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> GetEffectsOnShape(Sequence seqc, Shape shape)
        {
            List<Microsoft.Office.Interop.PowerPoint.Effect> effects = new List<Microsoft.Office.Interop.PowerPoint.Effect>();
            if (shape == null)
            {
                return effects;
            }
            foreach (Microsoft.Office.Interop.PowerPoint.Effect effect in seqc)
            {
                if (effect.Shape == shape)
                {
                    effects.Add(effect);
                }
            }
            return effects;
        }
        /// <summary>
        /// The matching effects are collected into a fully built list before the first Delete call.
        /// The sequence is therefore not changed while it is still being enumerated.
        /// </summary>
        public static void ClearEffectsOnShape(Sequence seqc, Shape shape)
        {
            var effects = Visitor.GetEffectsOnShape(seqc, shape);
            if (effects.Any())
            {
                foreach (Microsoft.Office.Interop.PowerPoint.Effect effect in effects)
                {
                    effect.Delete();
                }
            }
        }
        /// <summary>
        /// Searches only the slide's main timeline sequence, so effects held in other sequences of
        /// the timeline are not found.
        /// </summary>
        public static IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> GetEffectsOnShape(Slide slide, Shape shape)
        {
            return Visitor.GetEffectsOnShape(slide.TimeLine.MainSequence, shape);
        }

        /// <summary>
        /// Groups effects into one pair per distinct Shape, and each list keeps the effects in
        /// their input order. For example, effects A1, B1, A2 on shapes A and B give the pairs (A,
        /// [A1, A2]) and (B, [B1]).
        /// </summary>
        public static IEnumerable<ShapeEffectsPair> GetEffectsPairs(IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> effects)
        {
            Dictionary<Shape, List<Microsoft.Office.Interop.PowerPoint.Effect>> effectsGroupByShape = new Dictionary<Shape, List<Microsoft.Office.Interop.PowerPoint.Effect>>();
            //整理效果
            foreach (Microsoft.Office.Interop.PowerPoint.Effect effect in effects)
            {
                Shape shape = effect.Shape;
                // The first effect seen for a shape creates its bucket; later effects for the same
                // key append to it.
                if (!effectsGroupByShape.ContainsKey(shape))
                {
                    effectsGroupByShape.Add(shape, new List<Microsoft.Office.Interop.PowerPoint.Effect>());
                }
                effectsGroupByShape[shape].Add(effect);
            }
            //整理对象对
            List<ShapeEffectsPair> shapeEffectsPairs = new List<ShapeEffectsPair>();
            foreach (var item in effectsGroupByShape)
            {
                shapeEffectsPairs.Add(new ShapeEffectsPair() { Shape = item.Key, Effects = item.Value });
            }
            
            return shapeEffectsPairs;
        }
        /// <summary>
        /// Restricts grouping to the given shapes. Every shape gets an empty bucket first, effects
        /// on any other shape are dropped, and shapes that end with no effects are left out. The
        /// shapes sequence must not repeat a shape, because Dictionary.Add throws on a duplicate
        /// key.
        /// </summary>
        public static IEnumerable<ShapeEffectsPair> GetEffectsPairs(IEnumerable<Microsoft.Office.Interop.PowerPoint.Effect> effects, IEnumerable<Shape> shapes)
        {
            Dictionary<Shape, List<Microsoft.Office.Interop.PowerPoint.Effect>> effectsGroupByShape = new Dictionary<Shape, List<Microsoft.Office.Interop.PowerPoint.Effect>>();
            foreach (Shape item in shapes)
            {
                effectsGroupByShape.Add(item, new List<Microsoft.Office.Interop.PowerPoint.Effect>());
            }
            foreach (var effect in effects)
            {
                Shape shape = effect.Shape;
                if (effectsGroupByShape.ContainsKey(shape))
                {
                    effectsGroupByShape[shape].Add(effect);
                }
            }
            //整理对象对
            List<ShapeEffectsPair> shapeEffectsPairs = new List<ShapeEffectsPair>();
            foreach (var item in effectsGroupByShape)
            {
                // Skips shapes with an empty bucket. For shapes A and B with effects only on A,
                // the result holds a single pair for A.
                if (item.Value.Count > 0)
                {
                    shapeEffectsPairs.Add(new ShapeEffectsPair() { Shape = item.Key, Effects = new List<Microsoft.Office.Interop.PowerPoint.Effect>(item.Value)});
                }
            }
            return shapeEffectsPairs;
        }
        /// <summary>
        /// Passes no presentation-level action, so only the VBA-project action runs.
        /// </summary>
        public static void RunVBEMacroArguments(Action<VBEMacroArguments> marcoVBEArgsFunc)
        {
            Visitor.RunVBEMacroArguments(null, marcoVBEArgsFunc);
        }
        /// <summary>
        /// Runs through RunMacroForPresentation, so nothing happens unless the presentation
        /// arguments are valid. The optional presentation action runs first, then the VBA action,
        /// which receives a VBEMacroArguments built from the active presentation's VBProject.
        /// </summary>
        public static void RunVBEMacroArguments(Action<BaseMacroArguments> marcoPPTArgsFunc, Action<VBEMacroArguments> marcoVBEArgsFunc)
        {
            Visitor.RunMacroForPresentation((args) =>
            {
                try
                {
                    marcoPPTArgsFunc?.Invoke(args);
                    marcoVBEArgsFunc?.Invoke(new VBEMacroArguments(args.ActivePresentation.VBProject));

                }
                catch (COMException)
                {
                    // RunMacroForPresentation swallows COMException without a notice. Rethrowing
                    // as a plain Exception with a fixed message makes the failure reach its notice
                    // path instead. The message assumes the COM failure came from reaching the VBA
                    // project.
                    throw new Exception("无权限访问 VBA 模型。");
                }
                catch (Exception e)
                {
                    // Only the message is carried over; the original exception type and stack
                    // trace are lost in the new exception.
                    throw new Exception(e.Message);
                }
            });        
        }
        /// <summary>
        /// Reads state in a fixed order. If any read throws, the values assigned before it are kept
        /// and the rest stay null. For example, if reading ShapeRange throws, application,
        /// presentation and slides are set but shapes stays null.
        /// </summary>
        public static void RunMacroForPresentation(Action<BaseMacroArguments> marcoArgsFunc)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                // OfType is deferred, so the COM range is enumerated only when the action iterates
                // the sequence, not here.
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
                shapes = application.ActiveWindow.Selection.ShapeRange.OfType<Shape>();
            }
            catch (Exception)
            { }

            BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
            // An invalid state ends the call without any notice, unlike RunMacroForSlideOrShape,
            // which reports why nothing ran.
            if (args.IsValidForPresentation())
            {
                // COM exceptions from the action vanish silently. Any other exception reaches the
                // user only as its message under a fixed title.
                try
                {
                    marcoArgsFunc.Invoke(args);
                }
                catch (COMException)
                { }
                catch (Exception e)
                {
                    Visitor.SendNotice("异常", e.Message);
                }
            }
        }
        /// <summary>
        /// Slide scope never reads the shape selection, so the arguments always carry null shapes.
        /// </summary>
        public static void RunMacroForSlide(Action<BaseMacroArguments> marcoArgsFunc)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
            }
            catch (Exception)
            { }

            BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
            if (args.IsValidForSlide())
            {
                try
                {
                    marcoArgsFunc.Invoke(args);
                }
                catch (COMException)
                { }
                catch (Exception e)
                {
                    Visitor.SendNotice("异常", e.Message);
                }
            }
        }

        /// <summary>
        /// Shape scope differs from the presentation scope in two ways. It builds and checks the
        /// arguments in a finally block, and it takes the selected children of a group when there
        /// are any.
        /// </summary>
        public static void RunMacroForShape(Action<BaseMacroArguments> marcoArgsFunc)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
                // When shapes inside a group are selected, ChildShapeRange is used so the action
                // receives those children rather than the group itself.
                if (application.ActiveWindow.Selection.HasChildShapeRange)
                {
                    shapes = application.ActiveWindow.Selection.ChildShapeRange.OfType<Shape>();
                }
                else
                {
                    shapes = application.ActiveWindow.Selection.ShapeRange.OfType<Shape>();
                }
            }
            catch (Exception)
            {}
            finally
            {
                BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
                if (args.IsValidForShape())
                {
                    try
                    {
                        marcoArgsFunc.Invoke(args);
                    }
                    catch (COMException)
                    { }
                    catch (Exception e)
                    {
                        Visitor.SendNotice("异常", e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses one action by scope. The shape action wins whenever IsValidForShape passes;
        /// otherwise the slide action runs if IsValidForSlide passes. Exceptions thrown by either
        /// action are not caught here, so they reach the caller. When neither check passes, the
        /// notice tells a missing application apart from a missing selection.
        /// </summary>
        public static void RunMacroForSlideOrShape(Action<BaseMacroArguments> marcoArgsForSlide, Action<BaseMacroArguments> marcoArgsForShape)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
                shapes = application.ActiveWindow.Selection.ShapeRange.OfType<Shape>();
            }
            catch
            {
            }
            finally
            {
                BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
                if (args.IsValidForShape())
                {
                    marcoArgsForShape.Invoke(args);
                }
                else if (args.IsValidForSlide())
                {
                    marcoArgsForSlide.Invoke(args);
                }
                else
                {
                    // A null Application means Initializer.GetApplication itself threw or returned
                    // null, so no PowerPoint instance is available at all.
                    if (args.Application == null)
                    {
                        Visitor.SendNotice("异常", "无法解决的异常。无法获得 PowerPoint 对象实例。");
                    }
                    else
                    {
                        Visitor.SendNotice("错误", "无法获得选中幻灯片或图形。您可能没有选中幻灯片或图形。");
                    }
                }
            }
        }

        /// <summary>
        /// The Obsolete attribute with error set to true makes any call to these async variants a
        /// compile error. They differ from the synchronous versions by running the action on a
        /// thread-pool thread through Task.Run, without catching its exceptions.
        /// </summary>
        [Obsolete("存在严重性能问题", true)]
        public async static void RunMacroForPresentationAsync(Action<BaseMacroArguments> marcoArgsFunc)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
                shapes = application.ActiveWindow.Selection.ShapeRange.OfType<Shape>();
            }
            catch (Exception)
            { }

            BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
            if (args.IsValidForPresentation())
            {
                await Task.Run(() =>
                {
                    marcoArgsFunc.Invoke(args);
                });
            }
            else
            {
                if (args.Application == null)
                {
                    Visitor.SendNotice("异常", "无法解决的异常。无法获得 PowerPoint 对象实例。");
                }
                else
                {
                    Visitor.SendNotice("错误", "无法获得选中幻灯片图形。您可能没有选中幻灯片图形。");
                }
            }
        }
        [Obsolete("存在严重性能问题", true)]
        public async static void RunMacroForSlideAsync(Action<BaseMacroArguments> marcoArgsFunc)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
            }
            catch (Exception)
            { }

            BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
            if (args.IsValidForSlide())
            {
                await Task.Run(() =>
                {
                    marcoArgsFunc.Invoke(args);
                });
            }
            else
            {
                if (args.Application == null)
                {
                    Visitor.SendNotice("异常", "无法解决的异常。无法获得 PowerPoint 对象实例。");
                }
                else
                {
                    Visitor.SendNotice("错误", "无法获得选中幻灯片。您可能没有选中幻灯片。");
                }
            }
        }
        /// <summary>
        /// Unlike RunMacroForShape, this variant reads only ShapeRange and ignores ChildShapeRange.
        /// </summary>
        [Obsolete("存在严重性能问题", true)]
        public async static void RunMacroForShapeAsync(Action<BaseMacroArguments> marcoArgsFunc)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
                shapes = application.ActiveWindow.Selection.ShapeRange.OfType<Shape>();
            }
            catch (Exception)
            { }
            finally
            {
                BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
                if (args.IsValidForShape())
                {
                    await Task.Run(() =>
                    {
                        marcoArgsFunc.Invoke(args);
                    });
                }
                else
                {
                    if (args.Application == null)
                    {
                        Visitor.SendNotice("异常", "无法解决的异常。无法获得 PowerPoint 对象实例。");
                    }
                    else
                    {
                        Visitor.SendNotice("错误", "无法获得选中幻灯片图形。您可能没有选中幻灯片图形。");
                    }
                }
            }
        }

        [Obsolete("存在严重性能问题", true)]
        public async static void RunMacroForSlideOrShapeAsync(Action<BaseMacroArguments> marcoArgsForSlide, Action<BaseMacroArguments> marcoArgsForShape)
        {
            Microsoft.Office.Interop.PowerPoint.Application application = null;
            Presentation presentation = null;
            IEnumerable<Slide> slides = null;
            IEnumerable<Shape> shapes = null;
            try
            {
                application = Initializer.GetApplication();
                presentation = application.ActivePresentation;
                slides = application.ActiveWindow.Selection.SlideRange.OfType<Slide>();
                shapes = application.ActiveWindow.Selection.ShapeRange.OfType<Shape>();
            }
            catch
            {
            }
            finally
            {
                BaseMacroArguments args = new BaseMacroArguments(application, presentation, slides, shapes);
                if (args.IsValidForShape())
                {
                    await Task.Run(() =>
                    {
                        marcoArgsForShape.Invoke(args);
                    });
                }
                else if (args.IsValidForSlide())
                {
                    await Task.Run(() =>
                    {
                        marcoArgsForSlide.Invoke(args);
                    });
                }
                else
                {
                    if (args.Application == null)
                    {
                        Visitor.SendNotice("异常", "无法解决的异常。无法获得 PowerPoint 对象实例。");
                    }
                    else
                    {
                        Visitor.SendNotice("错误", "无法获得选中幻灯片或图形。您可能没有选中幻灯片或图形。");
                    }
                }
            }
        }

        /// <summary>
        /// A null shape is not alive. Otherwise, any exception thrown while reading Name is taken
        /// to mean the shape no longer exists.
        /// </summary>
        public static bool IsShapeAlive(Shape shape)
        {
            if (shape is null)
            {
                return false;
            }
            try
            {
                var _ = shape.Name;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false for a null array or at the first dead or null element. An empty array
        /// returns true. For example, IsShapeAlive(a, null) returns false on the second element.
        /// </summary>
        public static bool IsShapeAlive(params Shape[] shapes)
        {
            if (shapes is null)
            {
                return false;
            }
            foreach (var item in shapes)
            {
                if (!IsShapeAlive(item))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same probe as for shapes, using SlideID as the property that must still be readable.
        /// </summary>
        public static bool IsSlideAlive(Slide slide)
        {
            if (slide is null)
            {
                return false;
            }
            try
            {
                var _ = slide.SlideID;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 根据ID查找形状
        /// </summary>
        /// <param name="shapes">形状集合</param>
        /// <param name="id">形状的ID</param>
        /// <param name="shape">查找到的形状</param>
        /// <returns>查找成功</returns>
        public static bool TryGetShapeById(Shapes shapes, int id, out Shape shape)
        {
            // A linear scan that returns the first shape with a matching Id. It compares only
            // shapes enumerated directly from the collection, and leaves the out value null when
            // nothing matches.
            shape = null;
            foreach (Shape item in shapes)
            {
                if (item.Id == id)
                {
                    shape = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 根据ID查找幻灯片
        /// </summary>
        /// <param name="slides">幻灯片的集合</param>
        /// <param name="id">幻灯片的ID</param>
        /// <param name="slide">查找到的幻灯片</param>
        /// <returns>查找成功</returns>
        public static bool TryGetSlideById(Slides slides, int id, out Slide slide)
        {
            // Matches on SlideID, which stays with a slide when slides are reordered, unlike its
            // index. The out value stays null on a miss.
            slide = null;
            foreach (Slide item in slides)
            {
                if (item.SlideID == id)
                {
                    slide = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends a notice like SendNotice, but is public and always uses the same fixed title.
        /// </summary>
        public static void SendMessage(string message)
        {
            Initializer.ErrorReporter?.Notice("发生错误", message);
        }

    }


}
