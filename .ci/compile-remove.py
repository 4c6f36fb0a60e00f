#!/usr/bin/env python3
"""Keeps each project's NotYetCompiling list (see README) up to date.

Builds each project of Galtenix.sln bottom-up (its references must build) and moves every file that
has a build error into that project's NotYetCompiling list, round after round, until the project builds
with 0 errors. It only adds to a list: to bring files in, take their lines out of the list, then run it.
Usage: python3 .ci/compile-remove.py [part-folder/ ...]   (ROOT=<checkout> to run it on another checkout)
"""
import os,re,sys,subprocess,concurrent.futures as cf
root=os.environ.get('ROOT') or os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
projs=[p.replace('\\','/') for p in re.findall(r'"([^"]+\.csproj)"',open(os.path.join(root,'Galtenix.sln')).read())]
ERR=re.compile(r'^\s*(.*?)\((\d+),(\d+)(?:,\d+,\d+)?\): error (\w+): (.*?)(?: \[(.*)\])?$')
BEGIN='  <ItemGroup Label="NotYetCompiling">'
def read_removed(path):
    t=open(path).read()
    i=t.index(BEGIN); j=t.index('  </ItemGroup>',i)
    items=re.findall(r'<(Compile|Page) Remove="([^"]+)" />',t[i:j])
    return t,set(items)
def write_removed(path,items):
    t=open(path).read()
    i=t.index(BEGIN)+len(BEGIN); j=t.index('  </ItemGroup>',i)
    body=''.join(f'\n    <{k} Remove="{v}" />' for k,v in sorted(items,key=lambda x:(x[1].lower(),x[0])))
    open(path,'w').write(t[:i]+body+'\n'+t[j:])
def deps(p):
    t=open(os.path.join(root,p)).read()
    return [os.path.normpath(os.path.join(os.path.dirname(p),x)) for x in re.findall(r'<ProjectReference Include="([^"]+)"',t)]
def build(p,log):
    r=subprocess.run(['dotnet','build',os.path.join(root,p),'-p:BuildProjectReferences=false','-nologo','-clp:NoSummary','-v:q','-nodeReuse:false','--no-restore'],capture_output=True,text=True)
    open(log,'w').write(r.stdout+r.stderr)
    return r.returncode,r.stdout+r.stderr
def fix(p):
    pdir=os.path.dirname(os.path.join(root,p))
    rounds=0
    while True:
        rounds+=1
        rc,out=build(p,f'/tmp/fix_{os.path.basename(p)}.log')
        bad=set(); unknown=[]
        for line in out.splitlines():
            m=ERR.match(line)
            if not m:
                if ': error ' in line or line.startswith('error'): unknown.append(line)
                continue
            f=m.group(1)
            if not os.path.isabs(f): f=os.path.join(pdir,f)
            f=os.path.normpath(f)
            if '/obj/' in f:
                base=os.path.basename(f)
                stem=re.sub(r'\.g(\.i)?\.cs$','',base)
                cands=[]
                for d in [pdir]+[os.path.normpath(os.path.join(pdir,x.split('/**')[0])) for x in re.findall(r'<Page Include="([^"]+)"',open(os.path.join(root,p)).read())]:
                    for dp,dn,fn in os.walk(d):
                        if '/obj' in dp or '/bin' in dp: continue
                        if stem+'.xaml' in fn: cands.append(os.path.join(dp,stem+'.xaml'))
                if len(cands)>=1:
                    for c in cands: bad.add(c)
                else: unknown.append(line)
            elif f.startswith(root+'/') and not f.endswith('proj'): bad.add(f)
            else: unknown.append(line)
        if rc==0 and not bad: return p,rounds,'ok'
        if not bad or BEGIN not in open(os.path.join(root,p)).read():
            return p,rounds,'STUCK: '+'\n'.join(unknown[:10] or out.splitlines()[-10:])
        _,items=read_removed(os.path.join(root,p))
        for f in bad:
            rel=os.path.relpath(f,pdir)
            kind='Page' if f.lower().endswith('.xaml') else 'Compile'
            items.add((kind,rel))
        write_removed(os.path.join(root,p),items)
        print(f'  {p}: round {rounds}: -{len(bad)}',flush=True)
if __name__=='__main__':
    only=sys.argv[1:]
    todo=[p for p in projs if not only or any(o in p for o in only)]
    level={}
    def lv(p):
        if p not in level: level[p]=1+max([lv(d) for d in deps(p) if d in projs] or [0])
        return level[p]
    for p in todo: lv(p)
    for L in sorted(set(level[p] for p in todo)):
        batch=[p for p in todo if level[p]==L]
        with cf.ThreadPoolExecutor(8) as ex:
            for p,r,s in ex.map(fix,batch): print(p,r,s,flush=True)
